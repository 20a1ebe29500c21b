/*
 * Drives the coin shop popup. On opening it switches the music loop and shows either the buy or
 * the purchased state of the no-ads and piggy bank buttons. It then fills in the store prices and
 * lets each buy button be pressed only when its price text differs from the localized unavailable
 * string. Purchase clicks show a loading indicator, set the shared lockInterface flag and
 * subscribe handlers to the store's purchase event. Those handlers unsubscribe themselves, clear
 * the lock and update the buttons. Closing refreshes the skin and sausage shop buttons and then
 * either refreshes those shops or restores the default music loop.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Assets.Project.Scripts.Utils;
using SausageRun.Managers;
using SausageRun.Runtime;
using SausageRun.Utilities;
using SausuageRun.Data;
using SausuageRun.Utilities;

public class CoinShopUI : BaseWindow
{
	public UnityEngine.UI.Text smallCoinsPrice;

	public UnityEngine.UI.Text bigCoinsPrice;

	public UnityEngine.UI.Text noAdsPrice;

	public TextDisplayPack piggyBankPrice;

	public GameObject buyNoAdsButton;

	public GameObject purchasedNoAds;

    public GameObject buyPiggyBankButton;

    public GameObject purchasedPiggyBank;

    /// <summary>
    /// Last observed reward video availability. It lets the impression event be logged only when
    /// availability turns on, not on every updateText call. openWindow resets it to false, so each
    /// opening logs again if a video is ready.
    /// </summary>
    private bool mWasRvAvalable = false;

    /// <summary>
    /// When true, CheckRewardVideoAvailable reports no video, which keeps the free-coins button
    /// disabled.
    /// </summary>
    public bool UsedRV = false;

  

    public IAPManager IAP
    {
        get { return IAPManager.Instance; }
    }

    public MerchandiseData Data
    {
        get
        {
            return MerchandiseData.Instance;
        }
    }

    public Text piggyBankPriceDisplay
    {
        get { return piggyBankPrice.GetCurrent(); }
    }

    public CoinShop Shop
    {
        get { return GameplayUI.Instance.ui.coinShop; }
    }

    public bool HasPiggyButton
    {
        // The piggy bank price display is optional. When it is null, updateText skips all piggy
        // bank price handling.
        get { return piggyBankPrice != null; }
    }

    /// <summary>
    /// Returns the store's price string for a product id. updateText reads the localized
    /// unavailable text in that string as meaning the product cannot be bought.
    /// </summary>
    public string GetPrice(string item)
	{
		return Singleton<IAPManager>.Instance.getPrice(item);
	}

	public void updateText()
	{
        // Each price label is resolved through its TextDisplayPack to the currently active Text.
        // That same Text is later compared with the unavailable string.
        var smallCoinsPriceText = smallCoinsPrice.GetComponent<TextDisplayPack>().GetCurrent();
        smallCoinsPriceText.text = GetPrice(StringHelper.iap_smallCoinPack);

        var bigCoinsPriceText = bigCoinsPrice.GetComponent<TextDisplayPack>().GetCurrent();
        bigCoinsPriceText.text = GetPrice(StringHelper.iap_bigCoinPack);

        var noAdsText = noAdsPrice.GetComponent<TextDisplayPack>().GetCurrent();
        noAdsText.text = GetPrice(Data.NoAds.Name);

        var piggyBankText = HasPiggyButton ? piggyBankPriceDisplay : null;
        if (piggyBankText != null)
        {
            piggyBankText.text = GetPrice(Data.SelectedPiggyBankName);
        }

        var notAvailable = SausageRun.Data.GameTextData.Instance.unavailable.GetCurrent();
        Shop.smallCoins.interactable = !smallCoinsPriceText.text.Equals(notAvailable);
        Shop.bigCoins.interactable = !bigCoinsPriceText.text.Equals(notAvailable);
        Shop.noAds.interactable = !noAdsText.text.Equals(notAvailable);
	    // Example: if availability reads false, true, true over three calls, the impression is
	    // logged once, on the second call.
	    var interactable = CheckRewardVideoAvailable();
	    Shop.rvFreeCoins.interactable = interactable;
	    if (interactable != mWasRvAvalable)
	    {
	        mWasRvAvalable = interactable;
            if (interactable)
            {
                LogDNA.rvCoinsShop(RVType.Impression);
            }
	    }

	    // While the piggy bank power-up is enabled, the button's interactable state is left
	    // unchanged, and UpdatePiggyBankButton shows the purchased view instead.
	    if (piggyBankText != null && !PiggyBankManager.Instance.PowerUpEnabled)
	    {
	        Shop.piggyBank.interactable = !piggyBankText.text.Equals(notAvailable);            
	    }
	}

	public override void openWindow(float delay)
	{
		// The audio manager may be absent, so the loop change is skipped in that case.
		if (Singleton<AudioManager>.Instance != null)
		{
			Singleton<AudioManager>.Instance.changeLoop(3);
		}
		base.openWindow(delay);
		buyNoAdsButton.SetActiveCustom(!PSDKManager.noAds);
		purchasedNoAds.SetActiveCustom(PSDKManager.noAds);

	    UpdatePiggyBankButton(PiggyBankManager.Instance.PowerUpEnabled);

        mWasRvAvalable = false;
		updateText();

		LogFlurry.Shop_click();
		LogFlurryOld.iap_shop();
	}

	public void UpdatePiggyBankButton(bool powerup_active)
	{
		buyPiggyBankButton.SetActiveCustom(!powerup_active);
		purchasedPiggyBank.SetActiveCustom(powerup_active);
	}

	public override void closeWindow()
	{
		base.closeWindow();

		UpdateSkinShopButton.Perform();

        SausageRun.Utilities.UpdateSausageShopButton.Perform();

		// If the skin or sausage shop is still showing, both are refreshed to reflect any new
		// purchase and the music loop is kept. Otherwise the loop is switched back to 1.
		if (SausageRun.ShopComponents.SkinShop.Instance.Showing || SausageRun.ShopComponents.SausageShop.Instance.Showing)
		{
			SausageRun.ShopComponents.SkinShop.Instance.Refresh();
			SausageRun.ShopComponents.SausageShop.Instance.Refresh();
		}
		else
		{
            if (Singleton<AudioManager>.Instance != null)
		    {
			    Singleton<AudioManager>.Instance.changeLoop(1);
		    }			
		}
	}

	public void buyCoinsSmallClick()
	{
		// Requires an initialized store and a clear lockInterface flag, so only one purchase runs
		// at a time. onPurchase clears the flag and the loading indicator when the result arrives.
		if (Singleton<IAPManager>.Instance.initialized && !GameplayUI.lockInterface)
		{
			Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(true);
			GameplayUI.lockInterface = true;
			Singleton<IAPManager>.Instance.onPurchase += onPurchase;
			Singleton<IAPManager>.Instance.buy(StringHelper.iap_smallCoinPack);
		}
	}

	public void buyCoinsLargeClick()
	{
		if (Singleton<IAPManager>.Instance.initialized && !GameplayUI.lockInterface)
		{
			Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(true);
			GameplayUI.lockInterface = true;
			Singleton<IAPManager>.Instance.onPurchase += onPurchase;
			Singleton<IAPManager>.Instance.buy(StringHelper.iap_bigCoinPack);
		}
	}

	public void buyNoAdsClick()
	{
		// No-ads is offered only while it is not owned yet. It also subscribes a second handler
		// that grants the bonus skins.
		if (Singleton<IAPManager>.Instance.initialized && !PSDKManager.noAds && !GameplayUI.lockInterface)
		{
			Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(true);
			GameplayUI.lockInterface = true;
			Singleton<IAPManager>.Instance.onPurchase += onPurchase;
			Singleton<IAPManager>.Instance.onPurchase += onPurchaseNoAds;
			Singleton<IAPManager>.Instance.buy(Data.NoAds.Name);
		}
	}

	public void watchRewardVideo()
	{
		LogFlurry.RV_shop_get_coins_click();
        LogDNA.rvCoinsShop(RVType.Clicked);
		Singleton<GameplayUI>.Instance.rvFreeCoins();
	}

	/// <summary>
	/// Unsubscribes first so the grant runs once per purchase. On success it unlocks three skins,
	/// records that golden skins were offered, and refreshes both shops so they show the new items.
	/// </summary>
	private void onPurchaseNoAds(Product product, bool result)
	{
		Singleton<IAPManager>.Instance.onPurchase -= onPurchaseNoAds;
		if (result)
		{
			ItemManager.unlock(SkinType.Potus);
			ItemManager.unlock(SkinType.Vlad);
			ItemManager.unlock(SkinType.KimNukeOn);
			PlayerPrefs.SetInt(StringHelper.goldenSkinsOffered, 1);
            SausageRun.ShopComponents.SkinShop.Instance.Refresh();
            SausageRun.ShopComponents.SausageShop.Instance.Refresh();
        }
	}

	/// <summary>
	/// Completion handler shared by all three buy buttons. It unsubscribes itself, then hides the
	/// loader and clears the lock whether or not the purchase succeeded. Only on success does it
	/// log the purchase and update the no-ads buttons.
	/// </summary>
	private void onPurchase(Product product, bool result)
	{
		Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(false);
		GameplayUI.lockInterface = false;
		Singleton<IAPManager>.Instance.onPurchase -= onPurchase;
		if (result)
		{
			LogFlurry.iap_purchase_completed(product);
			buyNoAdsButton.SetActiveCustom(!PSDKManager.noAds);
			purchasedNoAds.SetActiveCustom(PSDKManager.noAds);
		}
	}

    // checks for 4 conditions currently
	private bool CheckRewardVideoAvailable()
	{
	    // The checks run in order and stop at the first failure, so reward video readiness is
	    // queried only after both connectivity checks pass.
	    if (this.UsedRV) return false; // we have seen a reward video           
        if (!InternetManager.Instance.IsConnected) return false; // internet manager says we don't have internet connection
        if (Application.internetReachability == NetworkReachability.NotReachable) return false; // unity hasn't detected an internet connection
        return PSDKManager.Instance.IsRewardVideoReady();
	}

}
