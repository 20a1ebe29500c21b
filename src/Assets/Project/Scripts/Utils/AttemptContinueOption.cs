/*
 * Decides whether a death may offer a continue, and opens the continue window when it may.
 * CheckShouldShow needs a connection, the first death and a score of at least 5. It keeps a
 * rolling day-best score in Player and ends by asking PSDKManager whether a reward video is ready.
 * Perform sets the static ReviveShown flag.
 */
using System;
using UnityEngine;

namespace Assets.Project.Scripts.Utils
{
    public static class AttemptContinueOption
    {
        public static Boolean ReviveShown;
        
        public static Boolean CheckShouldShow()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            if (Singleton<Player>.Instance.firstDeath != true)
            {
                return false;
            }

            if (Singleton<Player>.Instance.score < 5)
            {
                return false;
            }
            
            // A score of at least 40% of the day best, or a day best older than 24 hours, becomes
            // the new day best even when it is lower. With day best 50, score 25 sets it to 25 and
            // restarts the 24 hours, while score 15 inside the window fails the check below.
            if (Singleton<Player>.Instance.score >= Singleton<Player>.Instance.dayBestScore * 0.4f ||
                Singleton<Player>.Instance.lastBestScore.AddHours( 24 ) < DateTime.UtcNow)
            {
                Singleton<Player>.Instance.dayBestScore = Mathf.RoundToInt(Singleton<Player>.Instance.score);
                Singleton<Player>.Instance.lastBestScore = DateTime.UtcNow ;
            }

            if (Singleton<Player>.Instance.score < Singleton<Player>.Instance.dayBestScore * 0.4f)
            {
                if (Singleton<Player>.Instance.lastBestScore.AddHours( 24 ) >= DateTime.UtcNow)
                {
                    return false;
                }
            }

            return Singleton<PSDKManager>.Instance.IsRewardVideoReady();
        }
        
        public static Boolean Perform(GameplayUI controller)
        {
            var shouldShow = AttemptContinueOption.CheckShouldShow();

            if (shouldShow != true)
            {
                return false;
            }
            
            GameplayUI.lockInterface = false;
            controller.ui.continueUI.openWindow(0.6f);

            // The assignment's value, true, is also the return value.
            return AttemptContinueOption.ReviveShown = true;
        }
    }
}
