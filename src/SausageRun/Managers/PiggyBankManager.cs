/*
 * Keeps a persistent on/off flag for a coin-doubling power-up and drives the matching UI: a menu
 * button that slides between two positions and an indicator that scales in or out. Awake publishes
 * the instance, records the button's starting local position as its hidden spot, reads the stored
 * flag and applies it to the UI. Button moves are forced to the hidden spot while offline, and a
 * disconnect event also hides the button. Purchase goes through IAPManager with a one-shot
 * callback. Activate writes the flag, and only Activate turns it on.
 */
using SausageRun.Data;
using SausageRun.Popups;
using SausuageRun.Data;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
namespace SausageRun.Managers
{
	public class PiggyBankManager : MonoBehaviour
	{
		public const float MoveTime = 0.3f;

		public const string PrefKey = "piggy_bank";

		public bool PowerUpEnabled;

		public PiggyBankPopup Popup;

		public GameObject MenuButton;

		public GameObject ActiveIndicator;

		public Vector3 MenuButtonShowTarget;

		public static PiggyBankManager Instance
		{
			get;
			private set;
		}

		public Vector3 MenuButtonHideTarget
		{
			get;
			private set;
		}

		/// <summary>
		/// Doubles rewards when the power-up is on: 2, otherwise 1. Reads Instance, so it needs
		/// Awake to have run.
		/// </summary>
		public static int Multiplier
		{
			get
			{
				return Instance.PowerUpEnabled ? 2 : 1;
			}
		}

		public static void ShowMenuButton()
		{
			Instance.ChangeMenuButton(Instance.MenuButtonShowTarget);
		}

		public static void HideMenuButton()
		{
			Instance.ChangeMenuButton(Instance.MenuButtonHideTarget);
		}

		public static void ShowIndicator()
		{
			Instance.ChangeIndicator(Vector3.one);
		}

		public static void HideIndicator()
		{
			Instance.ChangeIndicator(Vector3.zero);
		}

		/// <summary>
		/// Shows the button only in the main menu or after a revived game over, and only while the
		/// power-up is off.
		/// </summary>
		public void AttemptShowButton()
		{
			if (CheckValidGameState() && !PowerUpEnabled)
			{
				ShowMenuButton();
			}
		}

		public void RefreshElements()
		{
			if (CheckValidGameState())
			{
				UpdateElementState(PowerUpEnabled);
			}
		}

		public void Awake()
		{
			Instance = this;
			if (Popup != null)
			{
				Popup.Manager = this;
			}
			if (MenuButton != null)
			{
				// The button's position at load becomes the hide target. Show moves it to
				// MenuButtonShowTarget, set in the inspector.
				MenuButtonHideTarget = MenuButton.transform.localPosition;
			}
			PowerUpEnabled = GetPowerUpState();
			UpdateElementState(PowerUpEnabled);
		}

		public void Activate()
		{
			PowerUpEnabled = SetPowerUpEnabled();
			UpdateElementState(powerup_activated: true);
		}

		public void Start()
		{
			// Subscribed in Start and removed in OnDestroy, so a disconnect slides the button to
			// its hidden spot while this object lives.
			InternetManager.Instance.Disconnected += HandleInternetDisconnected;
		}

		public void OnDestroy()
		{
			InternetManager.Instance.Disconnected -= HandleInternetDisconnected;
		}

		private void HandleInternetDisconnected(object sender, EventArgs args)
		{
			HideMenuButton();
		}

		public void Purchase()
		{
			Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(true);
			// Subscribes before buy so the result callback is not missed. HandlePurchase then
			// unsubscribes, making the subscription one-shot per purchase.
			Singleton<IAPManager>.Instance.onPurchase += HandlePurchase;
			Singleton<IAPManager>.Instance.buy(MerchandiseData.Instance.SelectedPiggyBankName);
		}

		private void HandlePurchase(Product product, bool purchase_successful)
		{
			// Whether the purchase succeeded or failed, this only unsubscribes and clears the
			// loading indicator.
			Singleton<IAPManager>.Instance.onPurchase -= HandlePurchase;
			Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(false);
		}

		private bool SetPowerUpEnabled()
		{
			PlayerPrefs.SetInt("piggy_bank", 1);
			return true;
		}

		private bool GetPowerUpState()
		{
			// A missing key is first stored as 0. Only a stored value of exactly 1 counts as
			// enabled.
			if (!PlayerPrefs.HasKey("piggy_bank"))
			{
				PlayerPrefs.SetInt("piggy_bank", 0);
			}
			return PlayerPrefs.GetInt("piggy_bank") == 1;
		}

		private void UpdateElementState(bool powerup_activated)
		{
			Singleton<GameplayUI>.Instance.ui.coinShop.window.UpdatePiggyBankButton(powerup_activated);
			// The buy button is active only while the power-up is off, and the indicator only
			// while it is on.
			MenuButton.SetActiveCustom(!powerup_activated);
			ActiveIndicator.SetActiveCustom(powerup_activated);
			if (powerup_activated && Popup != null)
			{
				Popup.Hide();
			}
			InitializeElementsVisibility(powerup_activated);
		}

		private void ChangeIndicator(Vector3 target)
		{
			if (ActiveIndicator != null)
			{
				LeanTween.scale(ActiveIndicator.GetComponent<RectTransform>(), target, 0.3f).setEaseOutQuad();
			}
		}

		private void ChangeMenuButton(Vector3 target)
		{
			// While offline, the button always goes to the hidden position, whatever target was
			// asked for.
			if (!InternetManager.Instance.IsConnected)
			{
				target = MenuButtonHideTarget;
			}
			if (MenuButton != null)
			{
				LeanTween.move(MenuButton.GetComponent<RectTransform>(), target, 0.3f).setEaseOutQuad();
			}
		}

		private void InitializeElementsVisibility(bool powerup_active)
		{
			TimedOfferManager instance = TimedOfferManager.Instance;
			bool offerVisible = instance != null && instance.Button.Visible;
			// The button slides out only when the power-up is off and no timed-offer button is
			// visible. The indicator grows only when the power-up is on and no offer is visible.
			// For example, power-up on with an offer showing hides both.
			Vector3 target = (!powerup_active && !offerVisible) ? MenuButtonShowTarget : MenuButtonHideTarget;
			ChangeMenuButton(target);
			Vector3 indicatorScale = (powerup_active && !offerVisible) ? Vector3.one : Vector3.zero;
			ChangeIndicator(indicatorScale);
		}

		private bool CheckValidGameState()
		{
			GameState currentState = Singleton<GameplayUI>.Instance.CurrentState;
			return currentState == GameState.GameOverAfterRevive || currentState == GameState.MainMenu;
		}
	}
}
