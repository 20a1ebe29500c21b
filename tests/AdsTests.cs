/*
 * Tests ad and banner state, analytics events and debug panel actions by driving the game through
 * the GameTests helpers. Analytics events are written to the console, so Printed captures that
 * text and the tests parse it as lines of the form name {key=value, ...}. PSDKManager.noAds is
 * static, so the test that sets it clears it again before finishing.
 */
using System;
using System.IO;
using System.Linq;
using SausageRun.Managers;
using SausuageRun.Utilities;
using TabTale.Plugins.PSDK;
using Xunit;

/// <summary>Ads and analytics through the PSDK stand-in, and the debug menu.</summary>
public class AdsTests
{
    /// <summary>
    /// Returns everything the action wrote to Console.Out while it ran, by pointing the console at
    /// a StringWriter for that time.
    /// </summary>
    public static string Printed(Action action)
    {
        var was = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            // Restoring in finally means an action that throws still leaves the console as it was
            // for later tests.
            Console.SetOut(was);
        }
        return printed.ToString();
    }

    [Fact]
    public void StartShowsBannersAndRewardedVideoEventsNameTheirType()
    {
        GameTests.StartOnFreshData();
        // Before the PSDK is set up there is no rewarded service, so no video shows.
        Assert.False(Singleton<PSDKManager>.Instance.showRewardVideo());
        string start = Printed(() => GameTests.Play("wait 3"));
        Assert.True(Singleton<PSDKManager>.Instance.isPsdkReady);
        Assert.True(PSDKMgr.Instance.BannerShown);
        Assert.Contains("Analytics mainScreen {", start);

        string events = Printed(() => LogDNA.rvCoinsShop(RVType.Clicked));
        // Single fails on zero matching lines or on more than one, so the event must be logged
        // exactly once.
        string line = events.Split('\n').Single(l => l.StartsWith("Analytics rvClicked"));
        // Takes the text after the first '{', trims the closing '}' and any '\r' that Split('\n')
        // leaves at the line end, splits on ", " and keeps each key before '=', so
        // "{skinName=Default, userLevel=1}" gives skinName and userLevel.
        var keys = line.Substring(line.IndexOf('{') + 1).TrimEnd('}', '\r').Split(", ").Select(pair => pair.Split('=')[0]).ToArray();
        // Only the first five keys are checked in order; later keys may follow, as rvOrigin does.
        Assert.Equal(new[] { "skinName", "userLevel", "userScore", "softCurrencyBalance", "missionID" }, keys.Take(5));
        Assert.Contains("rvOrigin=", line);
    }

    [Fact]
    public void ShopClicksRepeatTheShopEnteredAndNoAdsKeepsBannersHidden()
    {
        GameTests.StartOnFreshData();
        // Trying to buy a skin with no coins sets the shop source and reason that the next coin
        // pack click reports.
        GameTests.Play("wait 3", "click SkinShop.Show", "wait 1", "click SkinFrame[Ninja].buy", "wait 1");
        string clicked = Printed(() => GameTests.Play("click CoinShopUI.buyCoinsSmallClick", "wait 1"));
        Assert.Contains("itemID=small_coin_pack", clicked);
        Assert.Contains("shopID=IAP Shop, shopName=IAP Shop, shopSource=Skin Shop Button, shopSourceType=Insufficient Coins", clicked);

        GameTests.Play("click DebugMenu.ShowPanel", "click DebugPanel.DisableAds");
        Assert.True(PSDKManager.noAds);
        Singleton<PSDKManager>.Instance.showBanners();
        Assert.False(PSDKMgr.Instance.BannerShown);
        Assert.False(Singleton<PSDKManager>.Instance.showReplay());
        // noAds is static and outlives this test, so it is cleared for the tests that expect ads.
        PSDKManager.noAds = false;
    }

    [Fact]
    public void DebugPanelLocksAndUnlocksSkinsAndResetsTheOffer()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3", "click DebugMenu.ShowPanel", "click DebugPanel.UnlockAllSkins");
        Assert.True(ItemManager.isAvailable(SkinType.Ninja));
        GameTests.Play("click DebugPanel.LockAllSkins");
        Assert.False(ItemManager.isAvailable(SkinType.Ninja));
        Assert.True(ItemManager.isAvailable(SkinType.Default));

        GameTests.Play("click DebugPanel.ResetTimedOffer");
        Assert.InRange(TimedOfferManager.Instance.TimeLeft.TotalSeconds, 0, 10);
        GameTests.Play("click DebugPanel.ActivatePiggy");
        Assert.True(PiggyBankManager.Instance.PowerUpEnabled);
    }
}
