/*
 * Slides the timed offer button between a hidden position captured in Awake and the show position
 * set in the inspector. While visible, it writes the offer's remaining time every frame. Show
 * proceeds only if the offer popup has been shown at least once, the game is in the main menu or
 * in game over after a revive, and there is an internet connection. It then sets the title, starts
 * the move and refreshes the piggy bank elements. ResetVisuals copies the current offer's icon and
 * colors onto the button parts.
 */
using System.Collections.Generic;
using System.Linq;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.UI
{
	public class OfferMenuButton : MonoBehaviour
	{
	    public bool Visible;
	    public float MoveTime = 0.3f;
	    public RectTransform MoveRoot;
		public TextDisplayPack Timer;

	    public Vector3 RootShowTarget;
	    /// <summary>
	    /// Taken from MoveRoot's starting anchored position in Awake, so the button hides back at
	    /// its position in the scene layout.
	    /// </summary>
	    public Vector3 RootHideTarget { get; private set; }

	    public OfferTitle Title;
	    public OfferButtonIcon Icon;
	    public List<OfferButtonCoin> Coins;
	    public List<OfferButtonStar> Stars;

	    public TimedOfferManager Manager
	    {
	        get { return TimedOfferManager.Instance; }
	    }

	    public TimedIAP Offer
	    {
	        get { return Manager.CurrentOffer; }
	    }

	    public void Update()
	    {
	        if (!Visible) return;
			Timer.SetText(Manager.TimeLeftString);
	    }

	    public void Show()
	    {
	        if (!Manager.CheckPopupShownAtLeastOnce()) return;
	        if (!CheckValidGameState()) return;
	        if (!InternetManager.Instance.IsConnected) return;

	        Visible = true;
	        Title.Display.Set(Offer.Title);
	        UpdateElements(true);
	        PiggyBankManager.Instance.RefreshElements();
	    }

	    public void Hide()
	    {
	        // Skipped when the button is not visible, which avoids starting a redundant tween.
	        if (!Visible) return;

	        Visible = false;
	        UpdateElements(false);
	    }

	    public void Awake()
	    {
	        RootHideTarget = MoveRoot.anchoredPosition;
	    }

	    public void ResetVisuals()
	    {
	        Icon.Image.SetSprite(Offer.IconVisuals.Image);

	        // The offer's coin and star visual lists are indexed by the button's own lists. Each
	        // offer must therefore have at least as many entries as the button has coins and
	        // stars.
	        for (int i = 0; i < Coins.Count; i++)
	        {
	            var display = Coins[i];
	            var visuals = Offer.CoinVisuals[i];
	            display.Background.SetColor(visuals.BackgroundColor);
	            display.BackgroundShine.SetColor(visuals.BackgroundShineColor);
	            display.Frame.SetColor(visuals.FrameColor);
	            display.FrameOutline.SetColor(visuals.FrameOutlineColor);
	            display.Shadow.SetColor(visuals.ShadowColor);
	        }

	        for (int i = 0; i < Stars.Count; i++)
	        {
	            var display = Stars[i];
	            var visuals = Offer.StarVisuals[i];
	            display.Background.SetColor(visuals.BackgroundColor);
	            display.Foreground.SetColor(visuals.ForegroundColor);
	        }

            var textDisplays = Title.Display.GetComponentsInChildren<TextDisplay>(true).ToList();
	        var outlines = Title.Display.GetComponentsInChildren<Outline>(true).ToList();
	        // Text displays and outlines are paired by their index in child order. The title needs
	        // an Outline for each TextDisplay, in the same order.
	        for (int i = 0; i < textDisplays.Count; i++)
	        {
	            textDisplays[i].Text.color   = Offer.TitleVisuals.TextColor;
	            outlines[i].effectColor = Offer.TitleVisuals.OutlineColor;
	        }
	    }

	    public void UpdateElements(bool show)
	    {
	        var target = show ? RootShowTarget : RootHideTarget;
	        LeanTween.move(MoveRoot, target, MoveTime).setEaseOutQuad();
	    }

	    bool CheckValidGameState()
	    {
	        var state = GameplayUI.Instance.CurrentState;
	        return state == GameState.GameOverAfterRevive || state == GameState.MainMenu;
	    }
	}
}
