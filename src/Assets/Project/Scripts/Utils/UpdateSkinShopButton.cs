/*
 * Plays the highlight or reset animation on the main menu's skin-shop button. It highlights when
 * the achievement marker or the skin-shop check asks for it, and logs each highlight.
 */
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
using SausageRun.ShopComponents;
using UnityEngine;

namespace Assets.Project.Scripts.Utils
{
    public static class UpdateSkinShopButton
    {
        public static void Perform()
        {
            GameplayUI gameplayUI = GameplayUI.Instance;
            MainMenu mainMenu = gameplayUI.mainMenu;
            // Both checks are stored in locals before the test, so ShopAchievementMarker.Activate
            // runs even when the skin check alone would decide.
            bool mark_shop = ShopAchievementMarker.Activate(mainMenu);
            bool skin_shop = CheckShopHighlight.ForSkins();
            if (skin_shop || mark_shop)
            {
                // Clearing both triggers first stops a still-pending opposite trigger from firing
                // after the new one.
                mainMenu.SkinShopButtonAnimator.ResetTrigger(StringHelper.highlight);
                mainMenu.SkinShopButtonAnimator.ResetTrigger(StringHelper.reset);
                gameplayUI.setTrigger(mainMenu.SkinShopButtonAnimator, StringHelper.highlight);
                LogFlurry.Skins_shop_highlight();
            }
            else
            {
                mainMenu.SkinShopButtonAnimator.ResetTrigger(StringHelper.highlight);
                mainMenu.SkinShopButtonAnimator.ResetTrigger(StringHelper.reset);
                gameplayUI.setTrigger(mainMenu.SkinShopButtonAnimator, StringHelper.reset);
            }
        }
    }
}
