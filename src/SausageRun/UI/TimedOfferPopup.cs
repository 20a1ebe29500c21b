/*
 * A popup for TimedOfferManager's current offer. Show runs only when connected: it fills text,
 * price, colors, icons, effects and the timer from the offer, marks in PlayerPrefs that an offer
 * was shown, and swaps the manager's button for the popup. RequestPurchase locks the UI and
 * subscribes HandlePurchase before buying. HandlePurchase undoes that and closes the popup. While
 * an offer remains, Hide brings the offer button back; otherwise it refreshes the piggy bank.
 */
using System.Collections.Generic;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.Runtime;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace SausageRun.UI
{
    public class TimedOfferPopup : MonoBehaviour
    {
        public bool Visible;
        
        public TextDisplayPack TitleDisplay;
        public TextDisplayPack SubTitleDisplay;

        public Text PriceDisplay;

        public Image Background;
        public Image IconFrame;

        public OfferPopupTimer Timer;
        public List<OfferPopupIcon> Icons;
        public List<GameObject> Effects;
        public Button PurchaseButton;
        public Image[] Stars;

        /// <summary>
        /// Both properties are read live, so Offer changes once RemoveCurrentAndAttemptNext runs.
        /// </summary>
        public TimedOfferManager Manager => TimedOfferManager.Instance;
        public TimedIAP Offer => this.Manager.CurrentOffer;
        
        
        public void Update()
        {
            // This refreshes the countdown each frame while the popup is active; the prefix is set
            // only in Show.
            this.Timer.Time.Set(Manager.TimeLeftString);
        }

        public void Show()
        {
            var status = InternetManager.Instance.IsConnected;

            if (status != true)
            {
                return;
            }

            this.Visible = true;
        
            this.TitleDisplay.Set(this.Offer.Title);
            this.SubTitleDisplay.Set(this.Offer.Subtitle);
            
            this.PriceDisplay.text = IAPManager.GetPrice(this.Offer.IAP);
            // The button is disabled when the shown price equals the localized unavailable text.
            this.PurchaseButton.interactable = this.PriceDisplay.text != GameTextData.Instance.unavailable.GetCurrent();
            
            this.Background.color = this.Offer.BackgroundColor;
            this.IconFrame.color = this.Offer.IconFrameColor;

            foreach (var item in this.Stars)
            {
                item.color = this.Offer.StarColorOnPopup;
            }
            
            this.ResetTimerVisuals();
            this.ResetIconVisuals();
            this.ResetEffectVisuals();

            PlayerPrefs.SetInt(Manager.OfferShownOnceKey, 1);
            
            gameObject.SetActiveCustom(true);
            Manager.Button.Hide();
        }

        /// <summary>
        /// Turns every effect off, regardless of the offer.
        /// </summary>
        public void ResetVisuals()
        {
            foreach (var item in this.Effects)
            {
                item.SetActiveCustom(false);
            }
        }

        public void Hide()
        {
            gameObject.SetActiveCustom(false);
            Visible = false;
            
            if (Manager.HasActiveOffer)
            {
                this.Manager.Button.Show();
                return;
            }
            
            PiggyBankManager.Instance.RefreshElements();
        }

        public void RequestPurchase()
        {
            GameplayUI.lockInterface = true;
        
            Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(true);

            // Subscribing before buy means a result raised during the buy call still reaches
            // HandlePurchase.
            Singleton<IAPManager>.Instance.onPurchase += HandlePurchase;
            Singleton<IAPManager>.Instance.buy(this.Offer.IAP.Name);
        }

        void HandlePurchase(Product product, bool purchase_completed)
        {
            if (purchase_completed == true)
            {
                // Only a completed purchase moves to the next offer; a failed one still unlocks
                // the UI and closes the popup.
                Manager.RemoveCurrentAndAttemptNext();
            }

            // Unsubscribing keeps later purchases from being routed here again.
            Singleton<IAPManager>.Instance.onPurchase -= HandlePurchase;

            GameplayUI.lockInterface = false;
        
            Singleton<GameplayUI>.Instance.ui.loadingIndicator.SetLoggedActive(false);
            Hide();
        }

        void ResetTimerVisuals()
        {
            this.Timer.Prefix.Set(Offer.Timer.Prefix);
            this.Timer.Prefix.SetColor(Offer.Timer.PrefixColor);
            
            this.Timer.Time.Set(Manager.TimeLeftString);
        }

        void ResetEffectVisuals()
        {
            foreach (var item in this.Effects)
            {
                // An effect is shown only if its GameObject name appears in the offer's
                // EffectNames.
                item.SetActiveCustom(this.Offer.EffectNames.Contains(item.name));
            }
        }

        void ResetIconVisuals()
        {
            // Loops over the popup's slots and indexes Offer.Icons with the same i, so the offer
            // needs at least as many icon entries as there are slots.
            for (int i = 0; i < this.Icons.Count; i++)
            {
                var visual = this.Offer.Icons[i];
                var activator = this.Icons[i];

                // A slot whose icon has no image hides both its image and its text.
                activator.Image.gameObject.SetActiveCustom(visual.Image != null);
                activator.Text.gameObject.SetActiveCustom(visual.Image != null);

                if (visual.Image == null)
                {
                    continue;
                }
                
                activator.Image.sprite = visual.Image;
                
                activator.Text.Set(visual.Text);
                activator.Text.SetColor(visual.TextColor);
            }
        }
    }
}
