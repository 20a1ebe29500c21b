/*
 * Confirms a coin purchase of a sausage or a skin. Each setItem overload records one target and
 * sets the other two to None, and finalizePurchase uses this to pick its branch; the sausage and
 * skin overloads also fill in the name, price and description. finalizePurchase spends the coins
 * and unlocks the item if the player can afford it. A short coroutine then closes the window and
 * re-equips both shops from the item manager's current choices.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SausageRun.Data;
using SausageRun.Runtime;
using SausageRun.ShopComponents;
using SausuageRun.Data;
using SausuageRun.Utilities;

public class ShopDialog : BaseWindow
{
	public Text item;
	
	public Text price;

	public Button purchaseButton;
	
	public TextDisplayPack DescriptionDisplay;

	private SausageType playerType;
	
	private SkinType skinType;
	
	private PurchasableItem purchaseItem;

	public override void openWindow(float delay)
	{
		// The description is blanked on every open; a sausage setItem called after this fills it
		// again.
		base.openWindow(delay);

		if(DescriptionDisplay != null)
		{
			DescriptionDisplay.GetCurrent().text = string.Empty;
		}

		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.changeLoop(3);
		}
	}
	
	public void setItem(SausageType purchaseItem)
	{
		playerType = purchaseItem;
		skinType = SkinType.None;
		this.purchaseItem = PurchasableItem.None;

		SausageInformation info = SausageData.Instance.GetInfo(purchaseItem);

		Text itemText = item.GetComponent<TextDisplayPack>().GetCurrent();
		itemText.text = info.DisplayName.GetCurrent();

		DescriptionDisplay.gameObject.SetActive(true);
		DescriptionDisplay.Set(info.Description);

		price.text = string.Format(StringHelper.simple, info.Cost);
    }

    public void setItem(SkinType purchaseItem)
    {
        playerType = SausageType.None;
		skinType = purchaseItem;
		this.purchaseItem = PurchasableItem.None;

		SkinInformation info = SkinData.Instance.GetInfo(purchaseItem);
		
        Text itemText = item.GetComponent<TextDisplayPack>().GetCurrent();
		itemText.text = info.Name.GetCurrent() + " " + SausageData.Instance.SausageSuffix.GetCurrent();

        price.text = string.Format(StringHelper.simple, info.SkinPrice);

        DescriptionDisplay.gameObject.SetActive(false);
    }
	
	public void setItem(PurchasableItem purchaseItem)
	{
		playerType = SausageType.None;
		skinType = SkinType.None;
		this.purchaseItem = purchaseItem;
    }
	
	public void finalizePurchase()
	{
		if(GameplayUI.lockInterface) return;

		// Locking at once means a second press is ignored until the coroutine unlocks the
		// interface after closing.
		GameplayUI.lockInterface = true;

        if (playerType != SausageType.None)
        {
            int price = StringHelper.GetSausagePrice(playerType);
            // Example: a price of 500 with 800 coins leaves 300 coins and unlocks the type; with
            // 400 coins nothing is spent, yet the dialog still closes.
            if (price <= Player.coins)
            {
                Player.coins -= price;
                ItemManager.unlock(playerType);
                ItemManager.currentType = playerType;

                Assets.Project.Scripts.Utils.LogFlurry.Skins_unlock(playerType.ToString());

                LogDNA.coinItemClicked(playerType.ToString(), price);
                LogDNA.transactionBoughtSausage(playerType, price);
                LogDNA.ReportSausageEquipped(playerType.ToString(), false);
            }
        }
		else if(skinType != SkinType.None)
		{
			SkinInformation info = SkinData.Instance.GetInfo(skinType);

			if(info.IsAchievementBased)
			{
				// Achievement skins are unlocked only by achievements; the lock is released
				// before this throws.
				GameplayUI.lockInterface = false;
				throw new System.ArgumentException("cannot buy achievement skin");
			}

			int price = info.SkinPrice;
			if(price <= Player.coins)
			{
				Player.coins -= price;
				ItemManager.unlock(skinType);
				// Buying a skin also makes it the current skin, just as buying a sausage makes it
				// the current type.
				ItemManager.currentSkin = skinType;

				LogDNA.coinItemClicked(skinType.ToString(), price);
				LogDNA.transactionBoughtSkin(skinType, price);
				LogDNA.ReportSkinEquipped(skinType.ToString(), false);
			}
		}
		else if(purchaseItem != PurchasableItem.None)
		{

        }

        // This runs for every branch, including when nothing was bought.
        MovementEffects.Timing.RunCoroutine(_finalizePurchase(),guid);
    }

    IEnumerator<float> _finalizePurchase()
    {
        GameplayUI.lockInterface = true;
        // The window closes 0.3 s later, and the lock set again here covers that wait.
        yield return MovementEffects.Timing.WaitForSeconds(0.3f);
        closeWindow();
        // Both shops are re-equipped from the item manager's current values, so whichever item was
        // bought shows as equipped.
        SkinShop.Instance.ForceEquip(ItemManager.currentSkin);
        SausageShop.Instance.ForceEquip(ItemManager.currentType);
        SkinShop.Instance.Refresh();
        GameplayUI.lockInterface = false;
    }
}
