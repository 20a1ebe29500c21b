/*
 * Offers the coin reward-video button on the game-over screen. It stops when offline, when the
 * score is below the configured minimum, when reward coins were already used or when no video is
 * ready. Otherwise it logs the impression to analytics and pops the button in over 0.6 seconds.
 */
using System.Collections.Generic;
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
using SausageRun.ShopComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Project.Scripts.Utils
{
    public static class ShowDeathCoinRV
    {
        public static void Perform(GameplayUI controller)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) return;

            Player player = Singleton<Player>.Instance;

            // A set usedRewardCoins flag suppresses the offer whatever the score.
            if (player.score < ConfigManager.config.minScoreRVCoins || player.usedRewardCoins) return;

            if (!Singleton<PSDKManager>.Instance.IsRewardVideoReady()) return;

            // The impression event carries the game time and the reward type COINS.
            Dictionary<string, object> rvParams = new Dictionary<string, object>();
            rvParams.Add("game_time", PSDKManager.GetGameTime());
            rvParams.Add("type", "COINS");
            Singleton<PSDKManager>.Instance.logEvent("RV_impression", rvParams);

            GameOver gameOverHandler = controller.gameOver;

            gameOverHandler.rewardVideoButton.SetActiveCustom(true);
            gameOverHandler.rewardVideoButton.transform.localScale = Vector3.zero;
            LeanTween.scale(gameOverHandler.rewardVideoButton, Vector3.one, 0.6f).setEaseOutBack();

            LogFlurry.RV_main_screen_get_coins_impression();

            SausuageRun.Utilities.LogDNA.rvCoinsGameOver(SausuageRun.Utilities.RVType.Impression);
        }
    }
}
