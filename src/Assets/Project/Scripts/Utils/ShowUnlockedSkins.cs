/*
 * Coroutine that shows one achievement-unlocked popup for each skin unlocked just now, logging
 * each one. It waits frame by frame until the player closes a popup before showing the next.
 */
using System.Collections.Generic;
using Assets.Project.Scripts.Data;
using Assets.Project.Scripts.Utils.UI;
using SausuageRun.Utilities;
using MovementEffects;
using SausageRun.Data;
using SausageRun.ShopComponents;

namespace Assets.Project.Scripts.Utils
{
    public static class ShowUnlockedSkins
    {
        public static bool HadPopups { get; private set; }

        public static IEnumerator<float> Perform(GameplayUI controller)
        {
            var unlocked_list = SkinAchievementData.GetUnlockedNowList();
            foreach (SkinType unlocked_skin in unlocked_list)
            {
                LogDNA.levelUp(unlocked_skin);

                SkinFrame skin_frame = SkinShop.Instance.FindFrame(unlocked_skin);
                AchievementUnlockedPopup popup = controller.ui.AchievementUnlocked.Show(skin_frame);
                while (popup.gameObject.activeSelf)
                {
                    yield return 0f;
                }
            }
            // Set only after every popup has closed, so a coroutine stopped early leaves the
            // previous value.
            HadPopups = unlocked_list.Count > 0;
        }
    }
}
