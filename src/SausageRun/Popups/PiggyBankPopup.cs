/*
 * Shows the piggy bank purchase popup and keeps its price and buy button in step with the store.
 * When offline, Show displays a warning instead of opening, and it does nothing while the
 * manager's power-up is enabled, so Manager must be set before Show is called.
 */
using System;
using SausageRun.Managers;
using SausuageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;
using SausageRun.Data;
using SausuageRun.Data;
using Object = UnityEngine.Object;

namespace SausageRun.Popups
{
    public class PiggyBankPopup : MonoBehaviour
    {

        public PiggyBankManager Manager { get; set; }
        
        public Button BuyButton;
        public Text PriceDisplay;

        public ForegroundUI UI
        {
            get { return GameplayUI.Instance.ui; }
        }

        public GameTextData GameText { get { return GameTextData.Instance; } }
        public void LogShowingFromButton()
        {
            LogDNA.piggyBankPopupEnteredFromButton();
        }

        public void Show()
        {
            if (!InternetManager.Instance.IsConnected)
            {
                UI.warningDialog.show(GameText.rvError.GetCurrent());
                return;
            }

            if(Manager.PowerUpEnabled)
                return;

            gameObject.SetActiveCustom(true);
            UpdatePriceState();
        }

        public void Hide()
        {
            gameObject.SetActiveCustom(false);
        }

       public void Update()
       {
           UpdatePriceState();
       }

        void UpdatePriceState()
        {
            string currentPrice = IAPManager.Instance.getPrice(MerchandiseData.Instance.SelectedPiggyBankName);
            string unavailable = GameTextData.Instance.unavailable.GetCurrent();
            PriceDisplay.text = currentPrice;
            // This runs every frame from Update; the button is usable only while the store price
            // differs from the localized unavailable text.
            BuyButton.interactable = currentPrice != unavailable;
        }
    }
}
