/*
 * Ends a skin trial when it qualifies for a purchase offer. After the offline, trial-use and price
 * checks pass, it moves the trial skin into lastTrialSkin, clears the trial, re-equips the skin
 * worn before and opens the trial-over dialog. CheckPurchaseAvailable looks up the skin's IAP
 * identifier in the map built by GenerateIapMap and asks IAPManager for its price. Perform returns
 * true only when the dialog was opened.
 */
using System.Collections.Generic;
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.ShopComponents;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace AssemblyCSharp
{
    public static class ShowTrialEndPopup
    {
        /// <summary>
        /// Show a popup after the end of a trial if the skin is a buyable one.
        /// Conditions:
        /// * The skin was the trial one
        /// * The skin was equipped
        /// * The skin was used for at least 3 rounds during the trial
        /// * The device is online
        /// * The skin has a shoppable item
        /// Else nothing
        /// Also resets the trial information
        /// </summary>
        public static bool Perform(GameplayUI controller)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }

            // Both a different equipped skin and fewer than three counted uses end here, and like
            // the other early returns this leaves every trial field as it was.
            if (ItemManager.currentSkin != ItemManager.trialSkin || ItemManager.trialCount < 3) return false;

            if (!CheckPurchaseAvailable(ItemManager.trialSkin)) return false;

            // Copied before trialSkin is cleared, since the dialog below reads lastTrialSkin.
            ItemManager.lastTrialSkin = ItemManager.trialSkin;
            ItemManager.trialSkin = SkinType.None;
            ItemManager.trialCooldown = 0;

            // Restores the skin that was equipped before the trial and makes the shop equip it.
            ItemManager.currentSkin = ItemManager.lastSkin;
            SkinShop.Instance.ForceEquip(ItemManager.currentSkin);

            ForegroundUI ui = controller.ui;

            SkinType skin = ItemManager.lastTrialSkin;
            // The eight cases are the same skins that GenerateIapMap maps, and any other skin
            // throws.
            switch (skin)
            {
                case SkinType.Ninja:
                case SkinType.PotatoHead:
                case SkinType.Carrot:
                case SkinType.Knight:
                case SkinType.Plumber:
                case SkinType.Robot:
                case SkinType.Skeleton:
                case SkinType.Chocolate:
                    ui.trialOverDialog.open(ItemManager.lastTrialSkin);
                    return true;
                default:
                    throw new System.NotImplementedException(GetError(skin));
            }
        }

        private static string GetError(SkinType type)
        {
            return string.Format("{0}::requested skin type cannot be bought via IAP", type);
        }

        private static bool CheckPurchaseAvailable(SkinType skin)
        {
            var map = GenerateIapMap();

            // The indexer throws KeyNotFoundException for a skin outside the eight mapped ones, so
            // only mapped skins reach the price lookup.
            string identifier = map[skin];
            string priceString = Singleton<IAPManager>.Instance.getPrice(identifier);
            // A price equal to the localized unavailable text counts as not purchasable.
            return priceString != SausageRun.Data.GameTextData.Instance.unavailable.GetCurrent();
        }

        private static Dictionary<SkinType, string> GenerateIapMap()
        {
            var map = new Dictionary<SkinType, string>
            {
                { SkinType.PotatoHead, StringHelper.iap_potato },
                { SkinType.Ninja, StringHelper.iap_ninja },
                { SkinType.Robot, StringHelper.iap_robot },
                { SkinType.Knight, StringHelper.iap_knight },
                { SkinType.Carrot, StringHelper.iap_carrot },
                { SkinType.Plumber, StringHelper.iap_plumber },
                { SkinType.Skeleton, StringHelper.iap_skeleton },
                { SkinType.Chocolate, StringHelper.iap_chocolate }
            };
            return map;
        }
    }
}
