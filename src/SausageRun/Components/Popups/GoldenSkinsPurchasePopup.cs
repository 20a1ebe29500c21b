/*
 * Offers a one-time golden skins bundle through in-app purchase. Show runs only when ShouldShow
 * passes; it switches the music loop to 3 and fills in the store price, and closing switches the
 * loop back to 1. A saved flag records the outcome. Declining sets it, so the offer never returns.
 * A purchase sets it only if it completed, so after a failed purchase the offer can appear again.
 */
using SausageRun.Data;
using SausuageRun.Data;
using SausuageRun.Utilities;
using SausageRun.Managers;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace SausageRun.Components.Popups
{
    public class GoldenSkinsPurchasePopup : MonoBehaviour
    {

        public Text PriceField;

        public MerchandiseData IapData
        {
            get
            {
                return MerchandiseData.Instance;
            }
        }


        public string GetPrice()
        {
            return IAPManager.Instance.getPrice(IapData.GoldenSkins.Name);
        }

        public void Show()
        {
            if (!ShouldShow()) return;

            ChangeTrack(3);
            gameObject.SetActiveCustom(true);
            PriceField.text = GetPrice();
            LogDNA.goldenSkinsOfferEntered();
        }

        public bool ShouldShow()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return false;

            // The checks run in order: no network, already offered, all three golden skins
            // unlocked, then a missing or unavailable price.
            if (CheckWasShown())
                return false;

            if (CheckAllUnlocked())
                return false;
            
            string currentPrice = GetPrice();

            if (string.IsNullOrEmpty(currentPrice) || currentPrice == GameTextData.Instance.unavailable.GetCurrent())
                return false;

            return true;
        }

        public void Purchase()
        {
            Debug.Log("Golden Skins::Offer Purchased");
            if (!IAPManager.Instance.initialized)
            {
                return;
            }

            // The interface stays locked and the loading indicator stays visible until
            // HandlePurchase runs; the handler is attached before buy so the result is not missed.
            GameplayUI.lockInterface = true;
            GameplayUI.Instance.ui.loadingIndicator.SetLoggedActive(true);

            IAPManager.Instance.onPurchase += HandlePurchase;
            IAPManager.Instance.buy(IapData.GoldenSkins.Name);
        }

        public void Cancel()
        {
            Debug.Log("Golden Skins::Offer Rejected");
            PlayerPrefs.SetInt(StringHelper.goldenSkinsOffered, 1);
            Close();
        }

        void Close()
        {
            ChangeTrack(1);
            gameObject.SetActiveCustom(false);
        }

        private bool CheckAllUnlocked()
        {
            return ItemManager.isAvailable(SkinType.Potus)
                   && ItemManager.isAvailable(SkinType.Vlad)
                   && ItemManager.isAvailable(SkinType.KimNukeOn);
        }

        public static bool CheckWasShown()
        {
            // Reading the flag also writes a 0 the first time, so the key always exists
            // afterwards.
            if(!PlayerPrefs.HasKey(StringHelper.goldenSkinsOffered))
                PlayerPrefs.SetInt(StringHelper.goldenSkinsOffered, 0);

            return PlayerPrefs.GetInt(StringHelper.goldenSkinsOffered) == 1;
        }

        static void ChangeTrack(int track)
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.changeLoop(track);
            }
        }

        private void HandlePurchase(Product product, bool purchase_completed)
        {
            // The handler removes itself first, so later purchases made elsewhere do not reach
            // this popup.
            IAPManager.Instance.onPurchase -= HandlePurchase;
            GameplayUI.lockInterface = false;
            GameplayUI.Instance.ui.loadingIndicator.SetLoggedActive(false);
            PlayerPrefs.SetInt(StringHelper.goldenSkinsOffered, purchase_completed ? 1 : 0);
            Close();
        }
    }
}
