/*
 * Runs the game with text commands passed to Program.Run, such as wait, click Type.member, press,
 * release, back, network and app pause, and checks the resulting state. Every game test calls
 * StartOnFreshData first, which points SAUSAGERUN_DATA at a new folder, or at an earlier one to
 * test what a restart keeps. The game, the console and the environment are shared by all tests, so
 * the assembly attribute turns off parallel runs. The helpers build on each other: PassTutorial
 * gets past the first run, RunUntilDeath ends a run and ClosePopups clears what a game over brings
 * up. The last two tests call BetterRandom and ObstacleClassData directly, with no game started.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through the example's scene on a fresh data folder.</summary>
public class GameTests
{
    public static void Play(params string[] commands)
    {
        // Commands are run one at a time in the given order, so a wait falls between the steps
        // around it.
        foreach (var command in commands) Program.Run(command);
    }

    /// <summary>A first run through the tutorial: after it the sausage runs for real.</summary>
    static void PassTutorial()
    {
        // Three seconds for the intro, four after play, then 8.5 seconds with the finger down to
        // clear the tutorial obstacle.
        Play("wait 3", "click GameplayUI.play", "wait 4", "press", "wait 8.5");
        Assert.False(GameplayUI.isTutorialEnabled);
    }

    /// <summary>Runs on, finger down, until an obstacle kills the sausage within the given seconds.</summary>
    static void RunUntilDeath(Player player, int seconds = 60)
    {
        // Each step is half a second, so 60 seconds allows up to 120 steps; the loop stops as soon
        // as the sausage dies, and the assertion fails if it never does.
        for (int i = 0; i < seconds * 2 && player.isAlive; i++) Play("press", "wait 0.5");
        Play("release");
        Assert.False(player.isAlive);
    }

    /// <summary>Answers the popups a game over may bring before the continue offer: offers, unlocked skins, achievements.</summary>
    public static void ClosePopups()
    {
        // Eight one-second rounds, each looking at the screen again, since popups can show one
        // after another.
        for (int i = 0; i < 8; i++)
        {
            Play("wait 1");
            string screen = Program.Show();
            foreach (var popup in new[] { "TimedOfferPopup", "AchievementUnlockedPopup", "AchievementsPopup", "PiggyBankPopup" })
                if (screen.Contains(popup)) Play("click " + popup + ".Hide");
        }
    }

    /// <summary>Starts the app on the given data folder, or on a new one; returns the folder.</summary>
    public static string StartOnFreshData(string data = null)
    {
        // A GUID in "N" format, 32 hex digits with no hyphens, gives each call its own folder
        // under the temp path, so saved data never carries between tests.
        data = data ?? Path.Combine(Path.GetTempPath(), "sausagerun-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        // The folder is passed through the SAUSAGERUN_DATA variable, set before Program.Start.
        Environment.SetEnvironmentVariable("SAUSAGERUN_DATA", data);
        Program.Start();
        return data;
    }

    [Fact]
    public void StartReachesTheMainMenu()
    {
        StartOnFreshData();
        Program.Wait(3);
        var gameplay = Singleton<GameplayUI>.Instance;
        Assert.True(gameplay.IntroFinished);
        Assert.Equal(SausageRun.Data.GameState.MainMenu, gameplay.CurrentState);
        Assert.True(gameplay.mainMenu.playButton.activeInHierarchy);
        Assert.Contains("BEST 0", Program.Show());
        // Engine.Errors must stay empty through the start.
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FirstRunPassesTheTutorialObstacleThenScores()
    {
        StartOnFreshData();
        Program.Wait(3);
        Program.Run("click GameplayUI.play");
        Program.Wait(4);
        // The position is read before the press so the two seconds that follow show forward
        // movement.
        float start = Singleton<Player>.Instance.transform.position.x;
        Program.Run("press");
        Program.Wait(2);
        Assert.True(Singleton<Player>.Instance.transform.position.x > start);
        Program.Wait(7);
        Assert.False(GameplayUI.isTutorialEnabled);
        Assert.True(Singleton<Player>.Instance.score > 0);
    }

    [Fact]
    public void DeathOffersOneContinueThenGameOverAndPlayAgain()
    {
        StartOnFreshData();
        PassTutorial();
        var player = Singleton<Player>.Instance;
        RunUntilDeath(player);
        ClosePopups();
        Assert.False(player.isAlive);
        Assert.Equal(1, Assets.Project.Scripts.Utils.GameStatistics.GetDeathCount());
        Assert.Contains("ContinueUI", Program.Show());

        // The one revive is used here, so the second death below must not offer another continue.
        Play("click ContinueUI.revive", "wait 1.5");
        Assert.True(player.isAlive);
        Assert.True(Assets.Project.Scripts.Utils.RunData.ReviveUsed);
        RunUntilDeath(player);
        Play("wait 3");
        Assert.False(Assets.Project.Scripts.Utils.AttemptContinueOption.CheckShouldShow());
        Assert.DoesNotContain("ContinueUI", Program.Show());
        Assert.True(player.bestScore > 0);

        Play("click GameplayUI.playAgain", "wait 1");
        Assert.Equal(SausageRun.Data.GameState.InGame, Singleton<GameplayUI>.Instance.CurrentState);
        Assert.True(player.isAlive);
    }

    [Fact]
    public void PauseFreezesTheRunAndResumeCountsDown()
    {
        StartOnFreshData();
        Play("wait 3", "click GameplayUI.debugGodMode");
        PassTutorial();
        Play("click GameplayUI.pause", "wait 0.5");
        // Pausing sets the time scale to 0; after back, the four second wait covers the countdown
        // before it returns to 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PauseUI", Program.Show());
        Play("back", "wait 0.5");
        Assert.DoesNotContain("PauseUI", Program.Show());
        Play("wait 4");
        Assert.Equal(1f, Time.timeScale);
        // An app pause opens the pause window, and resuming the app leaves it shown.
        Play("app pause", "wait 0.5");
        Assert.Contains("PauseUI", Program.Show());
        Play("app resume", "wait 1");
        Assert.Contains("PauseUI", Program.Show());
    }

    [Fact]
    public void ARunWithoutTheDebugPanelMeetsSeveralObstacleKinds()
    {
        StartOnFreshData();
        Play("wait 3", "click GameplayUI.debugGodMode");
        PassTutorial();
        // Obstacles already present after the tutorial are set aside, so only those spawned later
        // count; god mode keeps the sausage alive for the 20 seconds.
        var tutorial = Engine.FindAll<ObstacleBase>().ToList();
        var kinds = new System.Collections.Generic.HashSet<ObstacleType>();
        Play("press");
        for (int i = 0; i < 20; i++)
        {
            Play("wait 1");
            kinds.UnionWith(Engine.FindAll<ObstacleBase>().Except(tutorial).Select(o => o.type));
        }
        Assert.True(kinds.Count > 1);
    }

    [Theory]
    [InlineData(ObstacleType.Dicer, true)]
    [InlineData(ObstacleType.Hook, false)]
    [InlineData(ObstacleType.Cat, false)]
    [InlineData(ObstacleType.Sink3, false)]
    [InlineData(ObstacleType.Hammer, true)]
    public void ObstacleChosenOnTheDebugPanelKillsTheSausage(ObstacleType type, bool dieHard)
    {
        StartOnFreshData();
        // One Theme click picks the kitchen that is asserted below; god mode is on only to get
        // through the tutorial.
        Play("wait 3", "click DebugMenu.ShowPanel", "click Button[Theme].onClick", "click Button[Obstacle-" + type + "].onClick", "click GameplayUI.debugGodMode");
        PassTutorial();
        // The run after a restart is in the kitchen that the panel chose; the first obstacle is met before full speed.
        Play("click GameplayUI.pause", "click PauseUI.reset", "wait 4", "press", "wait 1", "click GameplayUI.debugGodMode");
        Assert.Equal(ThemeType.Kitchen, Singleton<GameManager>.Instance.themeType);
        // Ten seconds gives up to 20 half-second steps.
        RunUntilDeath(Singleton<Player>.Instance, 10);
        Assert.Equal(type, Assets.Project.Scripts.Utils.RunData.Killer);
        // The die-hard achievement counts deaths by the obstacles that have a flag.
        Assert.Equal(dieHard, PlayerPrefs.HasKey("ACHIEVEMENT_OBSTACLE_" + type.ToString().ToUpper()));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GardenTripleGuillotineDropsItsThirdBladeAfterTheOthers()
    {
        StartOnFreshData();
        // Theme is clicked twice here, once more than for the kitchen.
        Play("wait 3", "click DebugMenu.ShowPanel", "click Button[Theme].onClick", "click Button[Theme].onClick",
            "click Button[Obstacle-TripleGuillotine].onClick", "click GameplayUI.debugGodMode");
        PassTutorial();
        Play("click GameplayUI.pause", "click PauseUI.reset", "wait 4", "press");
        // The first one met after the restart whose first blade comes down.
        var struck = Engine.FindAll<TriplePelican>().Where(t => t.RootObj1.block.activeSelf).ToList();
        TriplePelican triple = null;
        // Up to 1200 frames of 1/60 second, 20 seconds in all.
        for (int i = 0; i < 1200 && triple == null; i++)
        {
            Program.Wait(1f / 60);
            triple = Engine.FindAll<TriplePelican>().Except(struck).FirstOrDefault(t => t.RootObj1.block.activeSelf);
        }
        Assert.NotNull(triple);
        // At the frame the first blade is down, the third is still up.
        Assert.False(triple.RootObj3.block.activeSelf);
    }

    [Fact]
    public void PickedUpFridgeFreezesForItsConfiguredTime()
    {
        StartOnFreshData();
        Play("wait 3", "click GameplayUI.debugGodMode", "click DebugMenu.ShowPanel", "click Button[Item-Fridge].onClick");
        Assert.Equal(ItemType.Fridge, Singleton<GameManager>.Instance.modifierTest);
        PassTutorial();
        var player = Singleton<Player>.Instance;
        // Up to 120 quarter-second waits, 30 seconds, for a fridge to be picked up.
        for (int i = 0; i < 120 && !player.isFridgeActive; i++) Play("wait 0.25");
        Assert.True(player.isFridgeActive);
        Assert.Contains("FROZEN!", Program.Show());
        // A fridge picked up while frozen starts the freeze again.
        float frozen = 0, last = player.fridgeTimer, duration = ConfigManager.getModifier(ItemType.Fridge).duration;
        for (int i = 0; i < 200 && player.isFridgeActive; i++)
        {
            Play("wait 0.25");
            // A rising timer means a new fridge restarted the freeze, so counting starts from 0
            // again; otherwise a quarter second is added.
            frozen = player.fridgeTimer > last ? 0 : frozen + 0.25f;
            last = player.fridgeTimer;
        }
        Assert.False(player.isFridgeActive);
        // The last freeze must last within half a second of the configured duration.
        Assert.InRange(frozen, duration - 0.5f, duration + 0.5f);
    }

    [Fact]
    public void BackKeyClosesTheTopmostWindowFirst()
    {
        StartOnFreshData();
        // More apps opens a warning on top of the open coin shop, so back must close the warning
        // first.
        Play("wait 3", "click GameplayUI.openCoinShop", "wait 1", "click GameplayUI.showMoreApps", "wait 1");
        Assert.Contains("WarningUI", Program.Show());
        Play("back", "wait 1");
        Assert.DoesNotContain("WarningUI", Program.Show());
        Assert.Contains("CoinShopUI", Program.Show());
        Play("back", "wait 1");
        Assert.DoesNotContain("CoinShopUI", Program.Show());
        // The tutorial opened from settings closes on back and leaves settings open.
        Play("click GameplayUI.openSettings", "wait 1", "click SettingsUI.openTutorial", "wait 1", "back", "wait 1");
        Assert.Contains("SettingsUI", Program.Show());
        Play("back", "wait 1");
        Assert.DoesNotContain("SettingsUI", Program.Show());
    }

    [Fact]
    public void BetterRandomStaysWithinItsInclusiveRange()
    {
        // Over 400 draws, the sorted distinct values must be exactly 1, 2 and 3: both ends are
        // reached and nothing falls outside.
        var seen = Enumerable.Range(0, 400).Select(i => BetterRandom.between(1, 3)).Distinct().OrderBy(v => v).ToArray();
        Assert.Equal(new[] { 1, 2, 3 }, seen);
    }

    [Fact]
    public void ObstacleClassRollsFollowTheirChances()
    {
        var data = SausageRun.Data.ObstacleClassData.Instance;
        data.Initialize();
        // Chances are stacked from the smallest up: 40 for class 2, then 60 for class 1.
        var early = data.FindPriorityList(50);
        Assert.Equal(2, early.FindClassId(0));
        Assert.Equal(2, early.FindClassId(39));
        Assert.Equal(1, early.FindClassId(40));
        // At 5000, rolls 0 to 24 give class 3, 25 gives class 1 and 99 gives class 2.
        var late = data.FindPriorityList(5000);
        Assert.Equal(3, late.FindClassId(24));
        Assert.Equal(1, late.FindClassId(25));
        Assert.Equal(2, late.FindClassId(99));
    }
}
