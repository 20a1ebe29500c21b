/*
 * One skin entry in the skin shop. refresh rebuilds everything the frame shows from SkinRef, the
 * player's selected skin and sausage type, and the unlock state: icon and tint, colors, the name
 * (??? for locked achievement skins), the price, and the buy, equip, equipped, achievement and
 * trial markers. Clicking an unselected frame equips an available skin; otherwise the price type
 * sends it to the coin dialog, the achievement popup or an in-app purchase that unlocks and equips
 * on success. The static current field remembers the last selected frame so it can be redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Project.Scripts.Data;
using Assets.Project.Scripts.Utils;
using Assets.Project.Scripts.Utils.UI;
using SausageRun;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.Runtime;
using SausageRun.ShopComponents;
using SausageRun.UI;
using SausuageRun.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SkinFrame : BaseBehavior, IPointerClickHandler
{
    /// <summary>
    /// When set, the frame draws with the selected background, inverted colors and the unlocked
    /// icon even if the skin is unavailable.
    /// </summary>
    public bool alwaysSelected;

    public SkinInformation SkinRef;
    public SkinType type;

    Boolean _isSelected;
    Boolean _isAvailable;

    public Text nameText;
    public NicerOutline nameOutline;
    public Image icon;
    public Image background;
    public Image frame;
    public GameObject trial;

    public Animator buyButton;

    public GameObject equipButton;
    public GameObject equipped;

    public GameObject achievementButton;
    public GameObject achievementUnlockedMarker;

    public Text priceText;

    public Color blue;
    public Color selected;
    public Color unselected;


    public List<SausageFrameExtraIcon> ExtraIcons;
    /// <summary>
    /// Shared by all frames: the last frame that refreshed as selected.
    /// </summary>
    static SkinFrame current;


    public SkinIconPack IconPack
    {
        get { return SkinRef.IconPack; }
    }

    public Boolean IsCurrentlySelected
    {
        get
        {
            return type == Singleton<Player>.Instance.skinType;
        }
    }


    public Boolean IsTrialSkin
    {
        get { return ItemManager.IsTrialSkin(type); }
    }

    public Boolean IsAvailable
    {
        // Counts owned skins and the skin equal to ItemManager.trialSkin; CheckAvailable instead
        // uses IsTrialSkin and achievement unlocks.
        get { return ItemManager.isAvailable(type) || type == ItemManager.trialSkin; }
    }

    public Int32 SkinIndex
    {
        get { return (int) type; }
    }

    public String SkinName
    {
        get { return GenerateSkinName(); }
    }



    public Boolean IsAffordable {
        get { return CheckSkinAffordable(); }
    }

    public Boolean WasJustUnlocked
    {
        get
        {
            return ShopAchievementMarker.GetSkinUnlockedNow(type);
        }
    }

    public SkinPriceType UnlockType => GetPrice().Type;


    public ForegroundUI UI
    {
        get { return Singleton<GameplayUI>.Instance.ui; }
    }

    public AchievementLockedPopup AchievementPopup
    {
        get { return UI.AchievementLocked; }
    }

    public SkinShop Shop
    {
        get
        {
            return SkinShop.Instance;
        }
    }
    
    public SkinPrice GetPrice()
    {
        return SkinPrice.New(type, SkinRef.SkinPrice);
    }

    public Sprite GetUnlockedIcon()
    {
        return IconPack.GetNormal(Singleton<Player>.Instance.playerType);
    }

    public Sprite GetIcon()
    {
        // The icon also depends on the player's sausage type.
        var locked = !CheckAvailable() && !alwaysSelected;
        return IconPack.Get( Singleton<Player>.Instance.playerType, locked);
    }
    
    public void buy()
    {
        // Ignored while GameplayUI.lockInterface is set, for example during an in-app purchase.
        if (GameplayUI.lockInterface == true)
        {
            return;
        }

        // The coin check only picks the path: an affordable skin opens the shop dialog, otherwise
        // the coin shop opens; no coins are spent here.
        int cost = GetPrice().GetCostInCoins();
        
        if (cost <= Player.coins)
        {
            LogDNA.unlockSkinWithCoinsEntered(type);
            Singleton<GameplayUI>.Instance.showShopDialog(type);
        }
        else
        {
            LogDNA.iapShopEnteredFromNotEnoughCoins("Skin Shop Button");
            Singleton<GameplayUI>.Instance.openCoinShop();
        } 
    }

    public void equip()
    {
        // A locked skin is never equipped through this method.
        if (!CheckAvailable())
        {
            return;
        }

        ItemManager.currentSkin = type;
        Singleton<Player>.Instance.skinType = type;
        
        var state = Singleton<GameplayUI>.Instance.CurrentState;

        // During game over the skin is stored as NextSkin instead of reloading the player; any
        // other state reloads now.
        switch (state)
        {
            case GameState.GameOver:
            case GameState.GameOverAfterRevive:

                Singleton<GameplayUI>.Instance.NextSkin = this;
                break;
            default:
                Singleton<Player>.Instance.reload();
                break;
        }

        LogFlurry.Skins_selected(type.ToString());

        Shop.UpdateSelectedText();
        // This redraws only this frame; the old selection is redrawn through RefreshCurrent.
        refresh();
    }

    public Boolean CheckAvailable()
    {
        // Coin and IAP skins count when owned or a trial skin; achievement skins count only once
        // their achievement is unlocked.
        if (!GetPrice().IsAchievementBased)
        {
            return ItemManager.isAvailable(type) || IsTrialSkin;
        }

        return SkinAchievementData.CheckUnlocked(type);
    }

    public void refresh()
    {
        // helpers to determine how to render the skin frame
        _isSelected = IsCurrentlySelected;
        // _isAvailable is cached here for RefreshBuyButton, RefreshAchievementButton and
        // RefreshExtraIcons, so it must be set before they run.
        _isAvailable = CheckAvailable();

        // update core stats for the skin frame that are affected by the selection state
        icon.sprite = GetIcon();
        icon.color = SelectIconColor();

        achievementUnlockedMarker.SetActiveCustom(WasJustUnlocked);


        // calculate local state that helps refresh the skin frame
        var selectedAndNotAvailable = IsTrialSkin || alwaysSelected;

        frame.color = selectedAndNotAvailable ? blue : Color.white;
        // Golden skins override the chosen frame color, and the background likewise below.
        frame.color = SkinRef.GoldenSkin ? SkinData.Instance.GoldenSkinColor.Frame : frame.color;

        // The name goes to the active language Text of the TextDisplayPack on nameText, not
        // necessarily to nameText itself.
        var textDisplay = nameText.GetComponent<TextDisplayPack>().GetCurrent();
        var textOutline = textDisplay.GetComponent<NicerOutline>();

        textDisplay.text = GenerateSkinName();

        // update text color for attached text
        textDisplay.color = selectedAndNotAvailable ? Color.white : blue;
        textOutline.effectColor = selectedAndNotAvailable ? blue : Color.white;

        background.color = _isSelected || alwaysSelected ? selected : unselected;
        background.color = SkinRef.GoldenSkin ? SkinData.Instance.GoldenSkinColor.Background : background.color;

        SkinPrice price = GetPrice();

        RefreshPricePosition();
        RefreshBuyIcon();

        RefreshBuyButton(price);
        RefreshAchievementButton(price);
        RefreshExtraIcons();

        equipButton.SetActiveCustom( !_isSelected && (_isAvailable || type == ItemManager.trialSkin));
        equipped.SetActiveCustom( _isSelected );

        // The trial marker shows only while the shop is showing and the trial skin is not owned.
        this.trial.SetActiveCustom(IsTrialSkin && !ItemManager.isAvailable(type) && this.Shop.Showing);

        if (_isSelected)
        {
            RefreshCurrent();
        }
    }

    void RefreshExtraIcons()
    {
        foreach (var item in this.ExtraIcons)
        {
            // Each extra icon picks its available or locked variant and is shown only when its
            // SausageRefs contain the player's current sausage type.
            var extraIcon = item.Get(this._isAvailable);
            extraIcon.SetActiveCustom(item.SausageRefs.Contains(Singleton<Player>.Instance.playerType));
        }
    }

    void RefreshBuyIcon()
    {
        if (SkinRef.IsIAP != true)
        {
            return;
        }

        var list = this.buyButton.GetComponentsInChildren<Transform>(true).ToList();
        // The search includes inactive children and matches the exact name Icon.
        var icon = list.FirstOrDefault(element => element.name == "Icon");

        icon.gameObject.SetActiveCustom(false);
    }

    void RefreshPricePosition()
    {
        if (SkinRef.IsIAP != true)
        {
            return;
        }

        var position = this.priceText.transform.localPosition;
        // For IAP skins the price text is centered horizontally by zeroing its local x.
        position.x = 0;
        
        this.priceText.transform.localPosition = position;
    }


    Color SelectIconColor()
    {
        // Available skins are white, locked achievement skins take AchievementLockedTint, and
        // other locked skins keep the icon's current color.
        return CheckAvailable() ? Color.white : SkinRef.IsAchievementBased ? SkinData.Instance.AchievementLockedTint : icon.color;
    }

    Boolean CheckSkinAffordable()
    {
        SkinPrice price = GetPrice();
        
        // Achievement skins and available skins are never affordable; otherwise Target is compared
        // inclusively with the coins, whereas buy uses GetCostInCoins.
        if (price.IsAchievementBased)
        {
            return false;
        }
        
        if (CheckAvailable())
        {
            return false;
        }
        
        return price.Target <= Player.coins;
    }

    String GenerateSkinName()
    {
        var result = SkinRef.Name.GetCurrent();

        if (SkinRef.IsAchievementBased != true)
        {
            return result;
        }

        var available = CheckAvailable();
        return available ? result : "???";
    }

    void RefreshCurrent()
    {
        // Redraws the previously selected frame so it loses its selected look; that refresh does
        // not come back here, since its skin no longer matches the player's.
        if (SkinFrame.current != null && SkinFrame.current != this)
        {
            SkinFrame.current.refresh();
        }

        SkinFrame.current = this;
    }

    void RefreshAchievementButton(SkinPrice price)
    {
        if (achievementButton == null)
        {
            return;
        }

        // Shown only for locked achievement skins; frames without this object skip it.
        achievementButton.SetActive( price.IsAchievementBased && !this._isAvailable );
    }

    void RefreshBuyButton(SkinPrice price)
    {
        // Achievement skins hide the buy button; the activeInHierarchy checks also stop here when
        // a parent is inactive, leaving the price and triggers untouched.
        this.buyButton.gameObject.SetActive( !price.IsAchievementBased );

        if (buyButton.gameObject.activeInHierarchy != true)
        {
            return;
        }

        this.buyButton.gameObject.SetActiveCustom(!IsTrialSkin && !this._isAvailable);
        
        if (buyButton.gameObject.activeInHierarchy != true)
        {
            return;
        }

        // Both triggers are cleared first so a leftover trigger from an earlier refresh cannot
        // fire.
        buyButton.ResetTrigger(StringHelper.reset);
        buyButton.ResetTrigger(StringHelper.highlight);
        
        priceText.text = GetCostString(price);

        // The unavailable text gets a smaller font (45 instead of 65) and a fully transparent
        // shadow.
        priceText.fontSize = priceText.text == GameTextData.Instance.unavailable.GetCurrent() ? 45 : 65;

        var priceOutline = priceText.GetComponent<Shadow>();
        var color = priceOutline.effectColor;
        
        color.a = priceText.text == GameTextData.Instance.unavailable.GetCurrent() ? 0 : 1;
        
        priceOutline.effectColor = color;

        if (price.IsCoinBased != true)
        {
            return;
        }

        // Only coin skins animate: with 300 coins a price of 250 highlights, while a price of 400
        // resets.
        var setting = price.Target <= Player.coins ? StringHelper.highlight : StringHelper.reset;
        setTrigger(buyButton, setting);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsCurrentlySelected)
        {
            return;
        }
        if (CheckAvailable())
        {
            equip();
            LogDNA.ReportSkinEquipped(type.ToString(), true);
            return;
        }
        // Unknown price types throw.
        switch (GetPrice().Type)
        {
            case SkinPriceType.Coins:

                buy();
                break;

            case SkinPriceType.Achievement:

                showAchievement();
                break;

            case SkinPriceType.IAP:
                BuyIAP();
                break;
            default:
                throw new NotImplementedException("unknown skin type requested for unlocking");
        }
    }

    void BuyIAP()
    {
        Debug.LogFormat("Skin Frame::Buying IAP::{0}", type);

        // Returns before anything is locked, so nothing needs undoing.
        if (Singleton<IAPManager>.Instance.initialized != true)
        {
            return;
        }

        var iap = this.SkinRef.GetIAP();

        GameplayUI.lockInterface = true;
        
        Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(true);

        // HandlePurchase must run to clear the lock and indicator set here; it unsubscribes itself
        // on any result.
        Singleton<IAPManager>.Instance.onPurchase += HandlePurchase;
        Singleton<IAPManager>.Instance.buy(iap);
    }

    void HandlePurchase(Product product, bool purchase_completed)
    {
        Singleton<IAPManager>.Instance.onPurchase -= HandlePurchase;

        GameplayUI.lockInterface = false;
        
        Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(false);

        // The lock and indicator are cleared for failed purchases too; only a completed one
        // unlocks, then equips, which needs the unlock to pass CheckAvailable.
        if (purchase_completed != true)
        {
            return;
        }

        LogFlurry.iap_purchase_completed(product);
        
        ItemManager.unlock(type);
        equip();
    }

    string GetCostString(SkinPrice price)
    {
        if (price.IsCoinBased)
        {
            // Coin prices use StringHelper.simple. IAP prices come from the store, falling back to
            // the localized unavailable text when null or empty, which RefreshBuyButton detects by
            // comparing strings.
            return String.Format(StringHelper.simple, price.Target);
        }

        var iap = Singleton<IAPManager>.Instance.getPrice(SkinRef.GetIAP());
        return string.IsNullOrEmpty(iap) ? GameTextData.Instance.unavailable.GetCurrent() : iap;
    }

    public void showAchievement()
    {
        AchievementPopup.Show(this);
    }
}
