/*
 * Tests coin purchases, rewarded coins, the piggy bank and timed offers through UI clicks and
 * direct manager calls, reading the static Player.coins balance. A purchase in this setup succeeds
 * only when UnityPurchasing.PayNext is set just before it, so each test checks the unpaid case
 * first and then the paid one. The offline check turns the network back on before it ends.
 */
using System;
using Assets.Project.Scripts.Utils;
using SausageRun.Managers;
using SausageRun.Runtime;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Coin shop and billing, free coins, the coin gift, the piggy bank and timed offers.</summary>
public class CoinTests
{
    [Fact]
    public void CoinPacksFailUnpaidAndGrantTheirCoinsOncePaid()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3", "click GameplayUI.openCoinShop", "wait 1");
        Assert.Contains("$0.99", Program.Show());
        GameTests.Play("click CoinShopUI.buyCoinsSmallClick", "wait 1", "click CoinShopUI.buyCoinsLargeClick", "wait 1");
        // Both packs were clicked without PayNext, so neither added coins.
        Assert.Equal(0, Player.coins);

        UnityPurchasing.PayNext = true;
        GameTests.Play("click CoinShopUI.buyCoinsLargeClick", "wait 1");
        Assert.Equal(1000, Player.coins);

        // While offline the shop shows Unavailable instead of prices, and a buy adds nothing; the
        // network is restored at the end for the tests that follow.
        GameTests.Play("network off", "wait 1");
        Assert.DoesNotContain("$0.99", Program.Show());
        Assert.Contains("Unavailable", Program.Show());
        GameTests.Play("click CoinShopUI.buyCoinsSmallClick", "wait 1", "network on");
        Assert.Equal(1000, Player.coins);
    }

    [Fact]
    public void RewardedVideosGiveFreeCoinsAndTheGiftDoublesWithItsCooldown()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3");
        Assert.True(FreeCoinsDisplay.Instance.FreeCoinsAvailable);
        // Below ten coins the gift is 60, doubled by the video.
        GameTests.Play("click CoinGiftManager.ShowGiftBox", "wait 1", "click CoinGiftManager.OpenGiftBox", "wait 1",
            "click CoinGiftManager.RequestVideoForDoubleGift", "wait 1");
        Assert.Equal(120, Player.coins);
        Assert.False(FreeCoinsDisplay.Instance.FreeCoinsAvailable);
        GameTests.Play("click GameplayUI.rvFreeCoins", "wait 1");
        // The free coins video adds 25, after the 120 from the gift.
        Assert.Equal(120 + 25, Player.coins);
        TimeSpan left = FreeCoinsDisplay.Instance.TargetTime - DateTime.UtcNow;
        // The cooldown is about six hours from now; the 0.1 hour slack allows for the time the
        // test took.
        Assert.InRange(left.TotalHours, 5.9, 6.0);
    }

    [Fact]
    public void PiggyBankDoublesCoinsOnlyOncePaid()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3");
        // The day's run count, which times the piggy bank popup, starts again on a new day.
        PlayerPrefs.SetString(GameStatistics.pref_key.daily_run_date, DateTime.Today.AddDays(-1).ToString());
        PlayerPrefs.SetInt(GameStatistics.pref_key.daily_run_count, 5);
        GameTests.Play("click GameplayUI.play", "wait 1");
        Assert.Equal(1, GameStatistics.GetCurrentDayRun());
        Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString(GameStatistics.pref_key.daily_run_date));
        PiggyBankManager.Instance.Purchase();
        GameTests.Play("wait 1");
        Assert.False(PiggyBankManager.Instance.PowerUpEnabled);
        // The unpaid purchase leaves the coin value at 1; once paid it doubles to 2.
        Assert.Equal(1, ConfigManager.getCoin(ItemType.Coin).FinalValue);

        UnityPurchasing.PayNext = true;
        PiggyBankManager.Instance.Purchase();
        GameTests.Play("wait 1");
        Assert.True(PiggyBankManager.Instance.PowerUpEnabled);
        Assert.Equal(2, ConfigManager.getCoin(ItemType.Coin).FinalValue);
    }

    [Fact]
    public void TimedOfferStartsWithTheStarterPackAndKeepsItsDeadline()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3");
        var offers = TimedOfferManager.Instance;
        Assert.Equal("StarterPack", offers.CurrentOffer.NameRef);
        // The offer runs 48 hours; the lower bound leaves room for the elapsed test time.
        Assert.InRange(offers.TimeLeft.TotalHours, 47.9, 48.0);

        offers.AttemptPopupFromTime();
        Assert.True(offers.Popup.Visible);
        GameTests.Play("click TimedOfferPopup.RequestPurchase", "wait 1");
        // The request was not paid, so the offer stays open, no coins arrive and the popup still
        // closes.
        Assert.False(offers.CurrentOffer.IsExpired());
        Assert.Equal(0, Player.coins);
        Assert.False(offers.Popup.Visible);
    }
}
