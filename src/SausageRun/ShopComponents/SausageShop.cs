/*
 * Builds the sausage tab of the shop and plugs it into the show, refresh and hide flow of ShopTab.
 * Initialization clones the template frame once for each entry in SausageData.Instance.SausageList
 * and fills SausageList. Only then does it publish the component through the static Instance, so
 * FindFrame and ForceEquip need Initialize to have run first. Refreshing forwards to every frame.
 * Showing logs the entry and impressions, and the scroll view is reset to the top and snapped to
 * the frame whose type matches ItemManager.currentType.
 */
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using SausageRun.Data;
using SausageRun.Utilities;
using SausuageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.ShopComponents
{
    public class SausageShop : ShopTab
    {
        public ScrollRect ScrollView;
        public RectTransform ContentPanel;
        public SausageFrame SausageFramePrefab;

        public static SausageShop Instance { get; private set; }

        public List<SausageFrame> SausageList { get; private set; }

        /// <summary>
        /// Linear search that returns the first frame with a matching type, or null when no frame
        /// has it; SausageList is only assigned during initialization.
        /// </summary>
        public SausageFrame FindFrame(SausageType type) { return SausageList.FirstOrDefault(element => element.type == type); }

        /// <summary>
        /// Expects a frame for the type to exist, calls its equip and hands the same frame back to
        /// the caller.
        /// </summary>
        public SausageFrame ForceEquip(SausageType type)
        {
            var find = FindFrame(type);
            find.equip();
            return find;
        }

        protected override void HandleInitializing()
        {
            Debug.Log("SausageShop::Handle::Initializing");
            SausageList = new List<SausageFrame>();
            var available_sausage = SausageData.Instance.SausageList;
            foreach (var info in available_sausage)
            {
                // Each clone is parented under the template's own parent, so it lands in the same
                // layout group as the template.
                var next_clone = Instantiate(SausageFramePrefab.gameObject, SausageFramePrefab.transform.parent);
                next_clone.SetActiveCustom(true);
                var next_frame = next_clone.GetComponent<SausageFrame>();
                // The GameObject is named after the enum value, which is the name UpdateScrollView
                // prints when it picks a target.
                next_frame.name = info.Type.ToString();
                next_frame.type = info.Type;
                next_frame.SausageRef = info;
                SausageList.Add(next_frame);
            }

            // Showing is still false here, so UpdateSelectedText switches the trial text and
            // particles off during initialization.
            UpdateSelectedText();
            // Instance is assigned only after every frame exists, so callers reaching the shop
            // through it see a complete list.
            Instance = this;
        }

        protected override void UpdateScrollView()
        {
            // Without a scroll view assigned, the method returns before resetting the position or
            // snapping.
            if (ScrollView == null)
                return;
            // A normalized position of (0, 1) is the top of the content, so the snap always starts
            // from the top.
            ScrollView.normalizedPosition = new Vector2(0, 1);
            // If no frame matches the current type, the view is left scrolled to the top.
            var target = SausageList.FirstOrDefault(element => element.type == ItemManager.currentType);
            if (target != null)
            {
                Debug.LogFormat("Target Sausage::{0}", target.name);
                SnapScroller.Perform(ScrollView, ContentPanel, target.GetComponent<RectTransform>());
            }
        }

        protected override void HandleRefreshing()
        {
            foreach (var element in SausageList)
            {
                element.refresh();
            }
        }

        private void LogImpression()
        {
            foreach (var frame in SausageList)
            {
                // Frames that are already available are skipped; only locked frames the player can
                // afford are logged, once per frame each time the tab opens.
                if (frame.IsAvailable())
                    continue;
                if (Player.Instance.CanAfford(frame.type))
                    Assets.Project.Scripts.Utils.LogFlurry.Skins_affordable_impression(frame.type);
            }
        }

        protected override void HandleShowing()
        {
            // Called from ShopTab.Show after Showing is set and before Refresh and the show
            // coroutine.
            LogDNA.sausageShopEntered();
            Assets.Project.Scripts.Utils.LogFlurry.Skins_left_tab_impression();
            LogImpression();
        }
    }
}
