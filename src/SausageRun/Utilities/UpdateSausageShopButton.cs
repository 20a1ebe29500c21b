/*
 * Plays the highlight or reset animation on the main menu's sausage-shop button, depending on
 * CheckShopHighlight.ForSausages, and logs through LogFlurry whenever it highlights.
 */
using SausageRun.Data;
using SausageRun.ShopComponents;
using SausageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Utilities
{
    public static class UpdateSausageShopButton
    {
        public static void Perform()
        {
            GameplayUI gameplayUI = GameplayUI.Instance;
            var mainMenu = gameplayUI.mainMenu;
            Animator anim = mainMenu.SausageShopButtonAnimator;
            bool highlight = Assets.Project.Scripts.Utils.CheckShopHighlight.ForSausages();
            if (highlight)
            {
                // Both triggers are reset before one is set, so a trigger left pending from an
                // earlier call cannot fire after this one.
                anim.ResetTrigger(StringHelper.highlight);
                anim.ResetTrigger(StringHelper.reset);
                gameplayUI.setTrigger(anim, StringHelper.highlight);
                Assets.Project.Scripts.Utils.LogFlurry.Skins_shop_highlight();
            }
            else
            {
                anim.ResetTrigger(StringHelper.highlight);
                anim.ResetTrigger(StringHelper.reset);
                gameplayUI.setTrigger(anim, StringHelper.reset);
            }
        }
    }
}
