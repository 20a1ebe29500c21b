/*
 * Shows and hides game-over and menu buttons with scale tweens. Activate pops a button from zero
 * to full scale, Deactivate shrinks it and only then disables it, and ForceActivate shows it at
 * once. ActivateShare uses the HUD's best-score state to pick the best-score or the normal share
 * button, and ActivateOfferButtons shows piggy-bank and timed-offer buttons only when connected.
 */
using SausageRun.Managers;
using SausuageRun.Utilities;
using SausageRun.Data;
using UnityEngine;

namespace AssemblyCSharp
{
    public  static class SwitchButtonState
    {
        /// <summary>
        /// Duration in seconds of both the grow and the shrink tween.
        /// </summary>
        public const float UpdateTime = 0.4f;

        public static void ActivateOfferButtons(GameplayUI controller)
        {
            if (!InternetManager.Instance.IsConnected) return;

            PiggyBankManager.ShowMenuButton();
            PiggyBankManager.ShowIndicator();

            if (TimedOfferManager.Instance.HasActiveOffer)
            {
                TimedOfferManager.Instance.Button.Show();
            }
        }

        public static void ActivateAchievementButton(GameplayUI controller)
        {
            GameObject button_entity = controller.gameOver.achievementButton;

            if (button_entity != null)
                Activate(button_entity);
        }

        public static void ActivateShare(GameplayUI controller)
        {
            GameState state = controller.CurrentState;
            if (state != GameState.GameOver && state != GameState.GameOverAfterRevive) return;

            HUD hud = controller.hud;
            if (hud.BestScoreActive && controller.CurrentState != GameState.GameStart)
                Singleton<ParticleManager>.Instance.playNewBest(hud.bestScoreStar.transform.position);

            GameOver game_over_controller = controller.gameOver;
            // Both share buttons are hidden first, so only the one chosen by SelectShare ends up
            // visible.
            game_over_controller.shareBestButton.SetActiveCustom(false);
            game_over_controller.shareButton.SetActiveCustom(false);

            // In debug builds the debug panel can keep both share buttons hidden.
            if (Debug.isDebugBuild && SausageRun.Runtime.DebugMenu.Instance.Panel.HideShare)
                return;

            GameObject button_entity = SelectShare(controller);
            Activate(button_entity);
        }

        static GameObject SelectShare(GameplayUI controller)
        {
            GameOver controller_instance = controller.gameOver;
            return controller.hud.BestScoreActive
                ? controller_instance.shareBestButton
                : controller_instance.shareButton;
        }

        public static void ForceActivate(GameObject button_entity)
        {
            button_entity.SetActiveCustom(true);
            button_entity.transform.localScale = Vector3.one;
        }

        public static void Activate(GameObject button_entity)
        {
            button_entity.SetActiveCustom(true);

            // Starting from zero scale makes the ease-out-back tween overshoot slightly before it
            // settles at one.
            button_entity.transform.localScale = Vector3.zero;
            LeanTween.scale(button_entity, Vector3.one, UpdateTime).setEaseOutBack();
        }

        public static void Deactivate(GameObject button_entity)
        {
            // Disabling waits for the tween's completion callback, because disabling at once would
            // cut off the shrink animation.
            LeanTween.scale(button_entity, Vector3.zero, UpdateTime).setOnComplete(() => {
                button_entity.SetActiveCustom(false);
            });
        }
    }
}
