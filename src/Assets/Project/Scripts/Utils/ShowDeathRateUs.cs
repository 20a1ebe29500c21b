/*
 * Decides at each death whether to open the rate-us dialog, counting rateUsCount down while both
 * showRateUs and showRateUsSession are set. Before rateUsSessionCount reaches 3, the dialog opens
 * only once the countdown hits zero: from 2 it goes to 1, then 0, and the third call opens it.
 * After that, a visible best-score star also opens it. Opening clears showRateUsSession, so later
 * calls change nothing while it stays false.
 */
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
using SausageRun.ShopComponents;
using UnityEngine;

namespace Assets.Project.Scripts.Utils
{
    public static class ShowDeathRateUs
    {
        public static void Perform(GameplayUI controller)
        {
            if (GameplayUI.rateUsSessionCount < 3)
            {
                if (GameplayUI.rateUsCount <= 0 && GameplayUI.showRateUs && GameplayUI.showRateUsSession)
                {
                    controller.ui.rateUsDialog.openWindow();
                    GameplayUI.showRateUsSession = false;
                    // Opening resets the countdown to 6 and moves to the second phase.
                    GameplayUI.rateUsCount = 6;
                    GameplayUI.rateUsSessionCount = 3;
                }
                else if (GameplayUI.showRateUs && GameplayUI.showRateUsSession)
                {
                    GameplayUI.rateUsCount--;
                }
            }
            else
            {
                if (controller.hud.bestScoreStar.activeInHierarchy || GameplayUI.rateUsCount <= 0)
                {
                    if (GameplayUI.showRateUs && GameplayUI.showRateUsSession)
                    {
                        controller.ui.rateUsDialog.openWindow();
                        GameplayUI.showRateUsSession = false;
                        GameplayUI.rateUsCount = 6;
                        GameplayUI.rateUsSessionCount = 3;
                    }
                }
                else
                {
                    if (GameplayUI.showRateUs && GameplayUI.showRateUsSession) GameplayUI.rateUsCount--;
                }
            }
        }
    }
}
