/*
 * Tests achievements, settings, language, rate us, more apps and the network through clicks,
 * direct calls to static managers, PlayerPrefs keys and the text Program.Show returns. Without a
 * sign-in an unlock stores nothing, while coin progress is still added up. The settings test
 * restarts on the same data folder to see what is kept.
 */
using System.Linq;
using Assets.Project.Scripts.Data;
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
using UnityEngine;
using Xunit;

/// <summary>Achievements, settings, language, rate us, share, more apps and the network.</summary>
public class MenuTests
{
    [Fact]
    public void AchievementsNeedASignInAndWarnWithoutOne()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3", "click GameplayUI.openAchievements", "wait 0.5");
        Assert.Contains("Sign in to Google Play to see the achievements", Program.Show());
        AchievementManager.unlock(AchievementType.SHOPPER);
        // An unlock while signed out leaves no result key.
        Assert.False(PlayerPrefs.HasKey(StringHelper.GetAchievementResultKey(AchievementType.SHOPPER)));
        // Coin totals are stored even so.
        AchievementManager.setCoinProgress(AchievementType.ROI, 3);
        AchievementManager.setCoinProgress(AchievementType.ROI, 4);
        // Progress is added rather than replaced: 3 then 4 stores 7.
        Assert.Equal(7, PlayerPrefs.GetInt(StringHelper.GetAchievementKey(AchievementType.ROI)));
    }

    [Fact]
    public void SkinAchievementUnlocksWhenItsCountReachesTheTarget()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3");
        var cannibal = SkinAchievementData.FindAchievement(SkinType.Cannibal);
        // Target minus one Dicer deaths stops one short of the unlock; the next one reaches it.
        for (int i = 0; i < cannibal.Target - 1; i++) GameStatistics.IncrementObstacleDeathTotal(ObstacleType.Dicer);
        Assert.DoesNotContain(SkinType.Cannibal, SkinAchievementData.GetUnlockedNowList());
        GameStatistics.IncrementObstacleDeathTotal(ObstacleType.Dicer);
        Assert.Contains(SkinType.Cannibal, SkinAchievementData.GetUnlockedNowList());
        Assert.True(ItemManager.isAvailable(SkinType.Cannibal));
        // The unlocked-now list reports a skin once; asking again no longer lists it.
        Assert.DoesNotContain(SkinType.Cannibal, SkinAchievementData.GetUnlockedNowList());
    }

    [Fact]
    public void SettingsAreKeptAcrossARestart()
    {
        string data = GameTests.StartOnFreshData();
        GameTests.Play("wait 3", "click GameplayUI.openSettings", "wait 1", "click SettingsUI.toggleSFX", "click SettingsUI.toggleVibrate",
            "click SettingsUI.closeWindow", "wait 1");
        // Turning SFX off sets the SFX VCA volume to 0.
        Assert.Equal(0f, FMODUnity.RuntimeManager.GetVCA("vca:/SFX_VCA").volume);

        GameTests.StartOnFreshData(data);
        GameTests.Play("wait 3", "click GameplayUI.openSettings", "wait 1");
        var settings = Singleton<GameplayUI>.Instance.ui.settings;
        Assert.False(settings.sfxToggle.isOn);
        Assert.False(settings.vibrateToggle.isOn);
        // Music was not toggled, so it stays on after the restart.
        Assert.True(settings.musicToggle.isOn);
    }

    [Fact]
    public void LanguageButtonCyclesTheShownTexts()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3");
        Assert.Contains("BEST 0", Program.Show());
        GameTests.Play("click Button[LanguageButton].onClick", "wait 0.5");
        Assert.Equal(LanguageType.Japanese, Singleton<GameplayUI>.Instance.Language);
        Assert.DoesNotContain("BEST 0", Program.Show());
        Assert.Contains("ベスト 0", Program.Show());
        // From Japanese, two more clicks bring the language back to English.
        GameTests.Play("click Button[LanguageButton].onClick", "click Button[LanguageButton].onClick", "wait 0.5");
        Assert.Equal(LanguageType.English, Singleton<GameplayUI>.Instance.Language);
    }

    [Fact]
    public void RateUsCountsDownDeathsBeforeItOpens()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3");
        var gameplay = Singleton<GameplayUI>.Instance;
        // With the count at 1, the first death lowers it to 0 without opening the window; the next
        // death opens it and sets the count to 6.
        GameplayUI.rateUsCount = 1;
        ShowDeathRateUs.Perform(gameplay);
        Assert.Equal(0, GameplayUI.rateUsCount);
        Assert.DoesNotContain("RateUsUI", Program.Show());
        ShowDeathRateUs.Perform(gameplay);
        Assert.Contains("RateUsUI", Program.Show());
        Assert.Equal(6, GameplayUI.rateUsCount);
        GameTests.Play("click RateUsUI.rateUs", "click RateUsUI.closeWindow", "wait 1");
        // Rating and then closing clears showRateUs, so the window is not offered again.
        Assert.False(GameplayUI.showRateUs);
        Assert.DoesNotContain("RateUsUI", Program.Show());
    }

    [Fact]
    public void MoreAppsWarnsWhenNothingShowsAndOfflineHidesFreeCoins()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3", "click GameplayUI.showMoreApps", "wait 0.5");
        Assert.Contains("WarningUI", Program.Show());
        string link = AdsTests.Printed(() => GameTests.Play("click UrlHandler.OpenURL https://example.com/?back=https"));
        // The captured output is split into lines, and one line must match the whole OpenURL text.
        Assert.Contains("OpenURL https://example.com/?back=https", link.Split('\n'));
        GameTests.Play("back", "wait 1", "network off", "wait 1");
        Assert.False(SausageRun.Managers.InternetManager.Instance.IsConnected);
        // While offline the free coins countdown stops, and it resumes once the network is back.
        Assert.False(SausageRun.Runtime.FreeCoinsDisplay.Instance.PerformingCount);
        GameTests.Play("network on", "wait 1");
        Assert.True(SausageRun.Managers.InternetManager.Instance.IsConnected);
        Assert.True(SausageRun.Runtime.FreeCoinsDisplay.Instance.PerformingCount);
    }
}
