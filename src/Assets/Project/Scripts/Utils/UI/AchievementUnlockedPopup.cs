/*
 * Shows the popup for a freshly unlocked skin and remembers its SkinFrame, which both close paths
 * use. Hide marks the shop and flags the skin as unlocked now, while UseSkin queues the skin as
 * GameplayUI's NextSkin instead.
 */
using Assets.Project.Scripts.Data;
using Assets.Project.Scripts.Utils;
using Assets.Project.Scripts.Utils.UI;
using SausageRun.ShopComponents;
using SausageRun.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Project.Scripts.Utils.UI
{
    public class AchievementUnlockedPopup : MonoBehaviour
    {
        public Text SkinName;
        public Image SkinIcon;
        public Text Requirements;
        public SkinFrame SkinFrame;

        public Text SkinNameDisplay { get { return SkinName.GetComponent<TextDisplayPack>().GetCurrent(); } }
        public Text RequirementsDisplay { get { return Requirements.GetComponent<TextDisplayPack>().GetCurrent(); } }

        public AchievementUnlockedPopup Show(SkinFrame skin_frame)
        {
            SkinNameDisplay.text = skin_frame.SkinName;
            SkinIcon.sprite = skin_frame.GetUnlockedIcon();
            RequirementsDisplay.text = SkinAchievementData.FindAchievement(skin_frame.type).Completed.GetCurrent();
            this.SkinFrame = skin_frame;
            gameObject.SetActiveCustom(true);
            // Returning itself lets a caller poll gameObject.activeSelf to wait until the popup
            // closes.
            return this;
        }

        public void Hide()
        {
            ShopAchievementMarker.Set(true);
            gameObject.SetActiveCustom(false);
            ShopAchievementMarker.SetSkinUnlockedNow(this.SkinFrame.type);
        }

        public void UseSkin()
        {
            ShopAchievementMarker.Set(false);

            // A skin already queued as NextSkin is about to be replaced, so it is flagged in the
            // shop as unlocked now and not silently dropped.
            SkinFrame last_next = GameplayUI.Instance.NextSkin;
            if (last_next != null)
            {
                ShopAchievementMarker.Set(true);
                ShopAchievementMarker.SetSkinUnlockedNow(last_next.type);
            }
            GameplayUI.Instance.NextSkin = this.SkinFrame;
            gameObject.SetActiveCustom(false);
        }
    }
}
