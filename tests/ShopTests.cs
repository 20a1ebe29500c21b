/*
 * Tests the skin and sausage shops and the skin trial through clicks, checking coins, ownership
 * and what is equipped through ItemManager and Player.coins. The sausage test restarts on the same
 * data folder to show that the purchase and the equipped item are kept.
 */
using System.Linq;
using SausageRun.ShopComponents;
using UnityEngine;
using Xunit;

/// <summary>Skin and sausage shops, the skin trial and its bundle offer.</summary>
public class ShopTests
{
    [Fact]
    public void BoughtSausageIsPaidKeptAndEquippedAcrossARestart()
    {
        string data = GameTests.StartOnFreshData();
        GameTests.Play("wait 3", "click DebugMenu.ShowPanel", "click DebugPanel.AddCoins 150", "click SausageShop.Show", "wait 1",
            "click SausageFrame[Weisswurst].buy", "wait 1");
        Assert.Contains("ShopDialog", Program.Show());
        // The purchase goes through only once the ShopDialog is confirmed, and the sausage is then
        // equipped.
        GameTests.Play("click ShopDialog.finalizePurchase", "wait 1", "click SausageFrame[Weisswurst].equip", "wait 1");
        Assert.Equal(500, Player.coins);

        GameTests.StartOnFreshData(data);
        GameTests.Play("wait 3");
        Assert.True(ItemManager.isAvailable(SausageType.Weisswurst));
        Assert.Equal(SausageType.Weisswurst, ItemManager.currentType);
        Assert.Equal(500, Player.coins);
    }

    [Fact]
    public void BuyingWithoutEnoughCoinsOpensTheCoinShop()
    {
        GameTests.StartOnFreshData();
        GameTests.Play("wait 3", "click SkinShop.Show", "wait 1", "click SkinFrame[Ninja].buy", "wait 1");
        Assert.Contains("CoinShopUI", Program.Show());
        Assert.False(ItemManager.isAvailable(SkinType.Ninja));
        Assert.Equal(0, Player.coins);
        // With no coins the skin shop is not highlighted; adding 25 coins turns the highlight on.
        Assert.False(Assets.Project.Scripts.Utils.CheckShopHighlight.ForSkins());
        GameTests.Play("click DebugMenu.ShowPanel", "click DebugPanel.AddCoins 25");
        Assert.True(Assets.Project.Scripts.Utils.CheckShopHighlight.ForSkins());
    }

    [Fact]
    public void TrialSkinIsWornForThreeRoundsThenOfferedUnpaid()
    {
        GameTests.StartOnFreshData();
        // The trial is reset, then a first run is played so that a trial skin is picked after it.
        GameTests.Play("wait 3", "click GameplayUI.debugResetTrial", "click GameplayUI.play", "wait 4", "press", "wait 12");
        GameTests.ClosePopups();
        GameTests.Play("click ContinueUI.CancelRevive", "wait 3", "click GameplayUI.playAgain", "wait 2");
        SkinType trial = ItemManager.trialSkin;
        Assert.NotEqual(SkinType.None, trial);
        GameTests.Play("click SkinShop.Show", "wait 1");
        Assert.True(Engine.FindAll<SkinFrame>().Single(f => f.type == trial).trial.activeSelf);
        GameTests.Play("click SkinShop.Hide", "wait 1");
        GameTests.Play("click GameplayUI.freeTrial", "wait 8");
        Assert.Equal(trial, ItemManager.currentSkin);
        // At most three more rounds, stopping as soon as the TrialOver window shows.
        for (int round = 0; round < 3 && !Program.Show().Contains("TrialOver"); round++)
            GameTests.Play("click GameplayUI.playAgain", "wait 8", "click PiggyBankPopup.Hide", "click ContinueUI.CancelRevive", "wait 3");
        Assert.Contains("TrialOver", Program.Show());
        Assert.Equal(SkinType.None, ItemManager.trialSkin);
        // The buy is not paid, since PayNext is not set, so the skin stays locked and is taken
        // off.
        GameTests.Play("click TrialOver.buy", "wait 2");
        Assert.False(ItemManager.isAvailable(trial));
        Assert.NotEqual(trial, ItemManager.currentSkin);
    }
}
