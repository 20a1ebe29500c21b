/*
 * Base class for shop tabs: it runs the shared show and hide sequence, and subclasses plug in
 * through the virtual Handle hooks and UpdateScrollView. Initialize must run first. It stores the
 * camera's starting local position, calls HandleInitializing, sets Initialized and refreshes; Show
 * and Refresh do nothing before that. Show calls HandleShowing and Refresh, then a coroutine hides
 * HUD parts, scrolls, moves the camera and slides TextRoot and ButtonsRoot in. Hide reverses this
 * and reactivates the menu buttons. GameplayUI.lockInterface is shared state that each coroutine
 * sets true at its start and false once ButtonsRoot stops moving.
 */
using Assets.Project.Scripts.Utils;
using AssemblyCSharp;
using MovementEffects;
using SausageRun.Data;
using SausageRun.Runtime;
using SausageRun.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.ShopComponents
{

    public class ShopTab : MonoBehaviour
    {
        public ShopElement TextRoot;
        public ShopElement ButtonsRoot;
        public Text SkinName;
        public Text TypeName;
        public Text TrialText;
        public GameObject TrialParticles;
        public Vector2 CameraTarget = new Vector2(0, 1);
        public float CameraMoveTime = 0.1f;
        /// <summary>
        /// Holds the latest camera tween so a new show or hide can cancel a move still in progress.
        /// </summary>
        LTDescr _camera_move;

        public bool Initialized { get; private set; }
        public bool Showing { get; protected set; }
        /// <summary>
        /// These accessors resolve through GameplayUI.Instance on every access, so they need that
        /// singleton to exist.
        /// </summary>
        public GameplayUI Controller { get { return GameplayUI.Instance; } }
        public ForegroundUI Foreground { get { return Controller.ui; } }
        public MainMenu MainMenu { get { return Controller.mainMenu; } }
        public GameState GameState { get { return Controller.CurrentState; } }
        public HUD Hud { get { return Controller.hud; } }
        public GameOver GameOver { get { return Controller.gameOver; } }
        public Vector3 CameraOrigin { get; private set; }

        public Text TrialTextDisplay { get { return TrialText.GetComponent<TextDisplayPack>().GetCurrent(); } }

        public void Initialize()
        {
            Debug.LogFormat("SHOP INITIALIZED::{0}", this.GetType().Name);
            // CameraOrigin is captured once here and is the y that HandleCameraHide returns the
            // camera to.
            CameraOrigin = Camera.main.transform.localPosition;
            // Initialized is set only after the hook returns, so the Refresh that follows is the
            // first one that passes ValidateInitialized.
            HandleInitializing();
            Initialized = true;
            Refresh();
        }

        public void Show()
        {
            // Opening the shop is ignored during gameplay, and it is ignored before
            // initialization.
            if (GameplayUI.Instance.CurrentState == GameState.InGame)
                return;
            if (!ValidateInitialized())
                return;
            LogShow();
            // Showing is set before Refresh so that UpdateSelectedText can turn on the trial text
            // and particles when a trial skin is equipped.
            Showing = true;

            // The interface is locked right away, before the coroutine's first step runs.
            GameplayUI.lockInterface = true;
            Foreground.continueUI.CancelRevive();

            HandleShowing();
            Refresh();
            Timing.RunCoroutine(PerformShow());
        }

        public void Hide()
        {
            // Showing is cleared at once, so a second Hide during the hide animation is ignored.
            if (!Showing)
                return;
            Showing = false;
            Timing.RunCoroutine(PerformHide());
        }

        public void Refresh()
        {
            if (!ValidateInitialized())
                return;
            HandleRefreshing();
            UpdateSelectedText();
        }

        public void UpdateSelectedText()
        {
            var skin_text_display = SkinName.GetComponent<TextDisplayPack>().GetCurrent();
            var sausage_text_display = TypeName.GetComponent<TextDisplayPack>().GetCurrent();

            skin_text_display.text = Player.Instance.SkinName;
            sausage_text_display.text = (Player.Instance.SausageName + " " + SausageData.Instance.SausageSuffix.GetCurrent());

            var show_trial = ItemManager.IsTrialSkin(Player.Instance.skinType) && Showing;
            TrialParticles.SetActiveCustom(show_trial);
            TrialText.gameObject.SetActiveCustom(show_trial);

            // The trial text is regenerated only when it was just made active.
            if (TrialText.gameObject.activeSelf)
                TrialTextDisplay.text = GenerateTrialText();

        }

        private string GenerateTrialText()
        {
            // For example, trialCount 1 leaves 2 remaining, which is formatted into trialMask; at
            // 1 or fewer remaining, the fixed lastTrialLeft text is used instead.
            var remaining = 3 - ItemManager.trialCount;
            var text_data = GameTextData.Instance;
            return remaining > 1 ? string.Format(text_data.trialMask.GetCurrent(), remaining) : text_data.lastTrialLeft.GetCurrent();
        }

        private IEnumerator<float> PerformShow()
        {
            GameplayUI.lockInterface = true;
            // Music loop 3 plays while the shop is open, and PerformHide restores loop 1 after the
            // elements slide out.
            ChangeMusicLoop(3);

            MoveUI.HideCoinsRV(Controller);
            MoveUI.HideScore(Controller);
            MoveUI.HideForPlay(Controller);

            // The subclass scroll target is set before the panels slide in, so the snapped
            // position is already in place when they appear.
            UpdateScrollView();
            HandleCameraShow();

            TextRoot.Show();
            ButtonsRoot.Show();

            // Only ButtonsRoot.Moving is polled, and yielding 0 rechecks it each frame; the
            // interface unlocks and HandleShown runs after that.
            while (ButtonsRoot.Moving)
                yield return 0;

            GameplayUI.lockInterface = false;
            HandleShown();
        }

        private IEnumerator<float> PerformHide()
        {
            GameplayUI.lockInterface = true;

            // The subclass hook runs first, while the interface is still locked.
            HandleHiding();

            ShopAchievementMarker.ResetSkinUnlocked();
            ShopAchievementMarker.Deactivate(MainMenu);

            TrialParticles.SetActiveCustom(false);
            TrialText.gameObject.SetActiveCustom(false);

            Controller.hud.coinsButton.interactable = true;

            FreeCoinsDisplay.Instance.Show();

            SwitchButtonState.Activate(Hud.MenuButton);
            // Which play button comes back depends on the state: the main menu play button, or the
            // game-over play-again button.
            SwitchButtonState.Activate(GameState == GameState.MainMenu ? MainMenu.playButton : GameOver.playAgainButton);
            SwitchButtonState.ActivateShare(Controller);
            SwitchButtonState.ActivateAchievementButton(Controller);
            SwitchButtonState.Activate(MainMenu.SkinShopButton);
            SwitchButtonState.Activate(MainMenu.SausageShopButton);
            SwitchButtonState.ActivateOfferButtons(Controller);

            MoveUI.ShowScore(Controller);
            MoveUI.ShowCoinsRV(Controller);

            UpdateSkinShopButton.Perform();
            UpdateSausageShopButton.Perform();
            if (Controller.CurrentState == GameState.MainMenu)
                SwitchButtonState.Activate(Controller.mainMenu.logo);

            HandleCameraHide();

            TextRoot.Hide();
            ButtonsRoot.Hide();

            while (ButtonsRoot.Moving)
                yield return 0;

            ChangeMusicLoop(1);
            GameplayUI.lockInterface = false;
        }

        private void HandleCameraShow()
        {
            // Cancelling the earlier tween keeps two camera moves from running against each other.
            if (_camera_move != null)
                LeanTween.cancel(_camera_move.uniqueId);
            // Camera shake is frozen while the shop is open and thawed again in HandleCameraHide.
            CameraManager.Instance.FreezeShake();
            MoveCamera(CameraTarget.y);
        }

        private void HandleCameraHide()
        {
            if (_camera_move != null)
                LeanTween.cancel(_camera_move.uniqueId);
            CameraManager.Instance.ThawShake();
            MoveCamera(CameraOrigin.y);
        }

        protected virtual void HandleShown()
        {
        }

        protected virtual void HandleShowing()
        {
        }

        protected virtual void HandleRefreshing()
        {
        }

        protected virtual void HandleInitializing()
        {
        }

        protected virtual void HandleHiding()
        {
        }

        protected virtual void UpdateScrollView()
        {
        }

        /// <summary>
        /// Only y is changed; x and z come from Camera.main's current local position, and the tween
        /// moves CameraManager.Instance.mainCamera over CameraMoveTime.
        /// </summary>
        protected void MoveCamera(float target_y)
        {
            var source = Camera.main.transform.localPosition;
            source.y = target_y;
            var target = new Vector3(source.x, target_y, source.z);
            _camera_move = LeanTween.moveLocal(CameraManager.Instance.mainCamera.gameObject, target, CameraMoveTime);
        }

        /// <summary>
        /// Logs the click, then logs which kind it was based on whether the main menu skin button
        /// was idle or highlighted.
        /// </summary>
        private void LogShow()
        {
            LogFlurry.Skins_shop_clicked();
            if (MainMenu.IsSkinButtonIdle)
                LogFlurry.Skins_shop_no_highlight_click();
            else
                LogFlurry.Skins_shop_highlight_click();
        }

        protected void ChangeMusicLoop(int track)
        {
            // When there is no AudioManager instance, the music change is skipped.
            if (AudioManager.Instance != null)
                AudioManager.Instance.changeLoop(track);
        }
        private bool ValidateInitialized()
        {
            if (Initialized)
                return true;
            return false;
        }
    }
}
