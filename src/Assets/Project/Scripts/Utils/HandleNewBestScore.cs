/*
 * Handles a new best score. It unlocks the best-score achievement only when an earlier best
 * exists, then fades the overlay in over 0.3 seconds and saves the rounded score and position. It
 * plays the highscore sound when an audio manager exists, triggers the score animation and reports
 * to the leaderboard.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using SausageRun.Utilities;


namespace Assets.Project.Scripts.Utils
{
    public static class HandleNewBestScore
    {
        public static void Perform(GameplayUI controller)
        {
            // This check runs before bestScore is overwritten below, so a stored best of 0 unlocks
            // nothing.
            if(Player.Instance.bestScore > 0)
                AchievementManager.unlock(GetBestScoreAchievement.Perform());
            
            var ui = controller.ui;
            ui.fade.gameObject.SetActiveCustom(true);

            const float fade_time = 0.3f;

            LeanTween.value(ui.fade.gameObject, controller.setFadeAlpha, 0, 1, fade_time)
            .setEaseOutQuad();

            Player.Instance.bestScore = Mathf.RoundToInt(Player.Instance.score);
            Player.Instance.bestScorePosition = Player.Instance._position;


            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.playHighscore();
            }

            controller.setTrigger(controller.hud.scoreAnimator, StringHelper.newBest);
            HandleSocialUser();
        }

        private static void HandleSocialUser()
        {
            // An unauthenticated user gets no report, and no warning is logged.
            if (!Social.localUser.authenticated)
            {
                return;
            }

            var current_score = Mathf.RoundToInt(Player.Instance.score);
            Social.ReportScore(current_score, "YOUR_LEADERBOARD_ID", null);
        }
    }
}
