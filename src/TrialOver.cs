/*
 * Offers a skin bundle for real money. open logs the impression, picks the skin icon for the
 * player's current sausage type, fills in the name and store price, and opens the window; the
 * window shows one of two packages depending on the no-ads flag. buy maps the skin to a store
 * product and waits for the purchase callback, which releases the lock and, on success, grants
 * coins and closes the window. Update keeps the buy button's enabled state and the price in step
 * with network reachability.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

using SausageRun.Data;
using SausageRun.Runtime;
using SausageRun.ShopComponents;
using SausageRun.Utilities;
using SausuageRun.Utilities;

using Assets.Project.Scripts.Utils;

public class TrialOver : BaseWindow
{
	public Text price;

    public Text PriceDisplay
    {
        get { return price.GetComponent<TextDisplayPack>().GetCurrent(); }
    }

	public Image skinIcon;

	public Text skinName;

	public GameObject package01;
	
	public GameObject package02;

	public Sprite[] smokedSpriteList;

	public Sprite[] weisswurstSpriteList;

	public Sprite[] blutwurstSpriteList;

	public Button buyButton;

	SkinType type;

    protected override void Update()
    {
        base.Update();
        var priceText = PriceDisplay;

        // The button's interactable state doubles as the last known reachability, so the price is
        // fetched again only when connectivity changes, not every frame.
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            if(!buyButton.interactable)
            {
                buyButton.interactable = true;
                priceText.text = GetPriceString();
            }
        }
        else if(buyButton.interactable)
        {
            buyButton.interactable = false;
            priceText.text = GetPriceString();
        }
    }

    public void open(SkinType type)
	{
        LogDNA.skinBundleEntered(type);
        LogFlurry.Special_offer_impression(type.ToString());
        PSDKManager.Instance.logEvent("iap_shop", new Dictionary<string, object>()
        {
            { "game_time", Mathf.RoundToInt((PSDKManager.Instance.accumulatedTime + Time.time - PSDKManager.Instance.deltaTime) / 60) }
        });

        this.type = type;
		
		switch(Player.Instance.playerType)
		{
			case SausageType.Smoked:
				// The sprite lists are indexed by the skin enum's integer value; for any other
				// sausage type the icon keeps its previous sprite.
				skinIcon.sprite = smokedSpriteList[(int)this.type];
				break;
			case SausageType.Weisswurst:
				skinIcon.sprite = weisswurstSpriteList[(int)this.type];
				break;
			case SausageType.Blutwurst:
				skinIcon.sprite = blutwurstSpriteList[(int)this.type];
				break;
		}
		Text skinText = skinName.GetComponent<TextDisplayPack>().GetCurrent();
		skinText.text = SkinData.Instance.GetInfo(type).Name.GetCurrent();

		// GetPriceString throws for skins outside the eight bundle types, so open fails before the
		// window is shown.
		PriceDisplay.text = GetPriceString();
		
		openWindow();
	}

	public override void openWindow(float delay)
	{
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.changeLoop(3);
		}
		base.openWindow(delay);
		
		// Exactly one package is visible: the first when the no-ads flag is off, the second when
		// it is on.
		package01.SetActiveCustom(!PSDKManager.noAds);
		package02.SetActiveCustom(PSDKManager.noAds);
	}
	
	public override void closeWindow()
	{
        base.closeWindow();
        UpdateSkinShopButton.Perform();
        UpdateSausageShopButton.Perform();
		// If a shop is on screen, both shops are refreshed and the music is left as it is;
		// otherwise loop 1 resumes.
		if(SkinShop.Instance.Showing || SausageShop.Instance.Showing)
		{
			SkinShop.Instance.Refresh();
			SausageShop.Instance.Refresh();
		}
		else if(AudioManager.Instance != null)
		{
			AudioManager.Instance.changeLoop(1);
		}
	}

	public void buy()
	{
		string product = string.Empty;
		switch(type)
		{
			case SkinType.PotatoHead:
				product = StringHelper.iap_potato;
				break;
			case SkinType.Ninja:
				product = StringHelper.iap_ninja;
				break;
			case SkinType.Robot:
				product = StringHelper.iap_robot;
				break;
			case SkinType.Knight:
				product = StringHelper.iap_knight;
				break;
			case SkinType.Carrot:
				product = StringHelper.iap_carrot;
				break;
			case SkinType.Plumber:
				product = StringHelper.iap_plumber;
				break;
			case SkinType.Skeleton:
				product = StringHelper.iap_skeleton;
				break;
			case SkinType.Chocolate:
				product = StringHelper.iap_chocolate;
				break;
		}
		// Skins without a product leave the string empty; in that case, or while the store is not
		// initialized, nothing happens.
		if(IAPManager.Instance.initialized && !string.IsNullOrEmpty(product))
		{
            GameplayUI.Instance.ui.loadingIndicator.SetLoggedActive(true);
			GameplayUI.lockInterface = true;
			IAPManager.Instance.onPurchase += onPurchase;
			IAPManager.Instance.buy(product);
            LogFlurry.Special_offer_click(type.ToString());
        }
	}

	void onPurchase(Product product, bool result)
	{
        GameplayUI.Instance.ui.loadingIndicator.SetLoggedActive(false);
		GameplayUI.lockInterface = false;
		// The lock and the indicator are cleared for both outcomes; only success grants the 300
		// coins and closes the window.
		IAPManager.Instance.onPurchase -= onPurchase;
		if(!result)
		{
			return;
		}
		Player.coins += 300;

        LogFlurry.iap_purchase_completed(product);

        closeWindow();
	}

	private string GetPriceString()
	{
		switch(type)
		{
			case SkinType.PotatoHead:
				return IAPManager.Instance.getPrice(StringHelper.iap_potato);
			case SkinType.Ninja:
				return IAPManager.Instance.getPrice(StringHelper.iap_ninja);
			case SkinType.Robot:
				return IAPManager.Instance.getPrice(StringHelper.iap_robot);
            case SkinType.Knight:
                return IAPManager.Instance.getPrice(StringHelper.iap_knight);
            case SkinType.Carrot:
                return IAPManager.Instance.getPrice(StringHelper.iap_carrot);
            case SkinType.Plumber:
                return IAPManager.Instance.getPrice(StringHelper.iap_plumber);
            case SkinType.Skeleton:
                return IAPManager.Instance.getPrice(StringHelper.iap_skeleton);
            case SkinType.Chocolate:
                return IAPManager.Instance.getPrice(StringHelper.iap_chocolate);
        }

		throw new System.NotImplementedException("unknown price for skin bundle requested::" + type);
	}
}
