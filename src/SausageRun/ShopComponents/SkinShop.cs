/*
 * Skin tab of the shop, built the same way as the sausage tab: it clones SkinFramePrefab once for
 * each entry in SkinData.Instance.SkinList and refreshes every frame on Refresh. It publishes
 * Instance only after the list is built. Scroll targeting prefers a just-unlocked skin, then the
 * first affordable one, then the equipped skin. Impressions are logged only for coin-priced skins
 * that are not yet available but affordable. Hiding clears the skin-unlocked achievement marker.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
using SausageRun.Utilities;
using SausuageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.ShopComponents
{
    public class SkinShop : ShopTab
    {
        public ScrollRect ScrollView;
        public RectTransform ContentPanel;
        public SkinFrame SkinFramePrefab;

        public static SkinShop Instance { get; private set; }

        public List<SkinFrame> SkinList { get; private set; }

        public SkinFrame FindFrame(SkinType type) { return SkinList.FirstOrDefault(element => element.type == type); }

        public SkinFrame ForceEquip(SkinType type)
        {
            var find = FindFrame(type);
            find.equip();
            return find;
        }

        /// <returns><c>true</c>, if there are any affordable items, <c>false</c> otherwise.</returns>
        public bool HasAffordableItems()
        {
            // Delegates the whole check to CheckShopHighlight.ForSkins; SkinList is not consulted
            // here.
            return CheckShopHighlight.ForSkins();
        }

        protected override void HandleInitializing()
        {
            Debug.Log("SkinShop::Handle::Initializing");
            SkinList = new List<SkinFrame>();
            var available_skins = SkinData.Instance.SkinList;
            foreach (var info in available_skins)
            {
                // Each clone shares the template's parent, so it joins the same content layout the
                // scroll view snaps within.
                var next_clone = Instantiate(SkinFramePrefab.gameObject, SkinFramePrefab.transform.parent);
                next_clone.SetActiveCustom(true);
                var next_frame = next_clone.GetComponent<SkinFrame>();
                next_frame.name = info.Type.ToString();
                next_frame.type = info.Type;
                next_frame.SkinRef = info;
                SkinList.Add(next_frame);
            }

            // Runs while Showing is still false, so the trial indicators start switched off.
            UpdateSelectedText();
            Instance = this;
        }

        protected override void HandleRefreshing()
        {
            foreach (var element in SkinList)
            {
                element.refresh();
            }
        }

        protected override void HandleHiding()
        {
            // The base PerformHide also resets and deactivates this marker after this hook
            // returns.
            ShopAchievementMarker.ResetSkinUnlocked();
            ShopAchievementMarker.Deactivate(MainMenu);
        }

        protected override void UpdateScrollView()
        {
            // Requires ScrollView to be assigned; the view is reset to the top before the target
            // is chosen.
            ScrollView.normalizedPosition = new Vector2(0, 1);
            var first_affordable = SkinList.FirstOrDefault(element => element.IsAffordable);
            var first_unlocked = SkinList.FirstOrDefault(element => element.WasJustUnlocked);
            var selected_skin = SkinList.FirstOrDefault(element => element.type == ItemManager.currentSkin);
            // For example, if one skin was just unlocked and another is affordable, the unlocked
            // one wins; if neither exists, the equipped skin is used, and if that is missing too
            // the view stays at the top.
            var target = first_unlocked != null ? first_unlocked : first_affordable != null ? first_affordable : selected_skin;

            if (target != null)
            {
                Debug.LogFormat("Target Skin::{0}", target.name);
                SnapScroller.Perform(ScrollView, ContentPanel, target.GetComponent<RectTransform>());
            }
        }

        protected override void HandleShowing()
        {
            LogDNA.skinShopEntered();
            Assets.Project.Scripts.Utils.LogFlurry.Skins_right_tab_impression();
            LogImpressions();
        }
        private void LogImpressions()
        {
            foreach (var frame in SkinList)
            {
                var skin = frame.SkinRef;
                // Skins that are not coin-based are skipped, as are skins already available; the
                // rest are logged only when Player.CanAfford accepts their SkinPrice.
                if (!skin.IsCoinBased)
                    continue;
                if (ItemManager.isAvailable(skin.Type))
                    continue;
                if (Player.CanAfford(skin.SkinPrice))
                    LogFlurry.Skins_affordable_impression(skin.Type);
            }
        }
    }
}
