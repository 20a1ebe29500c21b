/*
 * One shop tile for a sausage type. refresh derives the selected, available and equipped states
 * from the player and the item manager, then redraws the tile; a click either equips an unlocked
 * sausage or starts buying a locked one. The static current field tracks the selected tile, so
 * selecting a new tile redraws the old one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using SausageRun.Data;
using SausageRun.Runtime;
using SausuageRun.Data;
using SausuageRun.Utilities;

public class SausageFrame : BaseBehavior, IPointerClickHandler
{
	public SausageType type;

	public static SausageFrame current;

	public SausageInformation SausageRef;
	
	public Text nameText;

    public UnityEngine.UI.Extensions.NicerOutline nameOutline;

	public Image icon;
	
	public Image background;
	
	public Image frame;
	
	public GameObject trial;
	
	public Animator buyButton;
	
	public GameObject equipButton;
	
	public GameObject equipped;

	public Text priceText;

	public Color blue;

	public Color selected;

	public Color unselected;

    public System.Collections.Generic.List<SausageFrameExtraIcon> ExtraIcons;

    private bool _isSelected = false;
    private bool _isAvailable = false;
    private bool _isEquipped = false;

    public int Cost
    {
        get { return SausageRef.Cost; }
    }

    public bool IsAvailable()
    {
        return ItemManager.isAvailable(type);
    }
	
	public void buy()
	{
        if(GameplayUI.lockInterface) return;

        if(Player.Instance.CanAfford(type))
        {
            LogDNA.unlockSausageWithCoinsEntered(type);
            GameplayUI.Instance.showShopDialog(type);
        } 
        else
        {
            LogDNA.iapShopEnteredFromNotEnoughCoins("Sausage Shop Button");
            GameplayUI.Instance.openCoinShop();
        }
	}
	
	public void equip()
	{
		if(!ItemManager.isAvailable(type))
			return;
		Player.Instance.CurrentPlayerType = type;
		ItemManager.currentType = type;

        GameState state = GameplayUI.Instance.CurrentState;
        // In either game-over state the player is not reloaded; the choice is stored on the
        // gameplay UI as the next sausage instead.
        if(state ==  GameState.GameOver || state == GameState.GameOverAfterRevive)
        {
            GameplayUI.Instance.NextSausage = this;
        }
        else
        {
            Player.Instance.reload();
        }

        Assets.Project.Scripts.Utils.LogFlurry.Skins_selected(type.ToString());

        SausageRun.ShopComponents.SausageShop.Instance.UpdateSelectedText();
        refresh();
	}

	public void refresh()
	{
		_isSelected = (type == Player.Instance.playerType);
		_isAvailable = ItemManager.isAvailable(type);
		// Equipped needs both conditions: the type is unlocked and it matches the player's current
		// type.
		_isEquipped = _isAvailable && _isSelected;
		
        SkinInformation skin = SkinData.Instance.GetInfo(Player.Instance.skinType);
		// The icon comes from the current skin's icon pack, using the locked variant when the type
		// is not available.
		icon.sprite = skin.IconPack.Get(type, !_isAvailable);
		icon.gameObject.SetActiveCustom(!SausageRef.HideSausageIcon); // set active depending on if we want to hide the sausage Icon (e.g. sausage Santa)

		background.color = _isSelected ? selected : unselected;
		
        Text sausageName = nameText.GetComponent<TextDisplayPack>().GetCurrent();
        sausageName.text = StringHelper.GetSausageName(type);

		priceText.text = string.Format(StringHelper.simple, Cost);
		
		buyButton.gameObject.SetActiveCustom(!_isAvailable);
		if(buyButton.gameObject.activeInHierarchy)
		{
			// Both triggers are cleared before one is set, so the animator ends on highlight when
			// the player can afford the type and on reset otherwise.
			buyButton.ResetTrigger(StringHelper.reset);
			buyButton.ResetTrigger(StringHelper.highlight);
			string status = Player.Instance.CanAfford(type) ? StringHelper.highlight : StringHelper.reset;
			setTrigger(buyButton, status);
		}
		
		equipButton.SetActiveCustom(!_isEquipped && _isAvailable);
		equipped.SetActiveCustom(_isEquipped);
		
		trial.SetActiveCustom(false);
        foreach(var icon in ExtraIcons)
        {
            GameObject iconObj = icon.Get(_isAvailable);
            // An extra icon shows only if its list of sausage types contains this tile's type, and
            // its variant depends on availability.
            iconObj.SetActiveCustom(icon.SausageRefs.Contains(SausageRef.Type));
        }

		if(!_isSelected) return;
		
		// When the previous tile refreshes, it no longer matches the player's type and returns
		// before reaching this block, so it is deselected without recursing back here.
		if(current != null && current != this)
		{
			current.refresh();
		}
		current = this;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Clicking an already equipped tile does nothing.
		if(!_isEquipped && _isAvailable)
		{
			equip();
            LogDNA.ReportSausageEquipped(type.ToString(), true);
        }
		else if(!_isEquipped && !_isAvailable)
		{
			buy();
		}
	}
}
