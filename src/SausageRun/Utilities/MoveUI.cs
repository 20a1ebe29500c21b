/*
 * Tweens gameplay UI with LeanTween, with every tween lasting UpdateTime seconds. It shows or
 * hides the score frame, shrinks menu and game-over buttons when play starts, slides the
 * reward-video button, and fades the best-score background. Each method reads its targets from the
 * GameplayUI it is given and starts the tweens without waiting for them to finish.
 */
using UnityEngine;
using UnityEngine.UI;
using SausageRun.Data;

namespace SausageRun.Utilities
{
	public static class MoveUI
	{
		public const float UpdateTime = 0.3f;

		public static void ShowScore(GameplayUI controller)
		{
			FadeBestScoreBackground(controller);
			HUD hud = controller.hud;
			RectTransform score_frame = hud.scoreFrame;

			// The frame is hidden in the MainMenu state but still tweens to the origin at full
			// scale.
			score_frame.gameObject.SetActiveCustom(controller.CurrentState != GameState.MainMenu);

			LeanTween.move(score_frame, Vector3.zero, UpdateTime).setEaseOutBack();
			LeanTween.scale(score_frame, Vector3.one, UpdateTime).setEaseOutBack();

			// The best-score star is hidden only in the InGame state.
			if (controller.CurrentState == GameState.InGame)
			{
				hud.bestScoreStar.SetActive(false);
			}
		}

		public static void HideScore(GameplayUI controller)
		{
			FadeBestScoreBackground(controller);
			RectTransform score_frame = controller.hud.scoreFrame;
			// The frame is activated so the move up to y 380 and the shrink to zero can be seen,
			// and it is left active afterwards.
			score_frame.gameObject.SetActiveCustom(true);

			LeanTween.move(score_frame, new Vector3(0, 380, 0), UpdateTime).setEaseOutBack();
			LeanTween.scale(score_frame, Vector3.zero, UpdateTime).setEaseOutBack();
		}

		public static void HideForPlay(GameplayUI controller)
		{
			HUD hud = controller.hud;

			LeanTween.scale(hud.MenuButton, Vector3.zero, UpdateTime);

			MainMenu main_menu = controller.mainMenu;
			LeanTween.scale(main_menu.playButton, Vector3.zero, UpdateTime);
			LeanTween.scale(main_menu.logo, Vector3.zero, UpdateTime);
			LeanTween.scale(main_menu.SkinShopButton, Vector3.zero, UpdateTime);
			LeanTween.scale(main_menu.SausageShopButton, Vector3.zero, UpdateTime);

			GameOver game_over = controller.gameOver;
			LeanTween.scale(game_over.shareButton, Vector3.zero, UpdateTime);
			LeanTween.scale(game_over.shareBestButton, Vector3.zero, UpdateTime);
			LeanTween.scale(game_over.rewardVideoButton, Vector3.zero, UpdateTime);

			// achievementButton is the only button null-checked here.
			if (game_over.achievementButton != null)
			{
				LeanTween.scale(game_over.achievementButton, Vector3.zero, UpdateTime);
			}

			// The play-again button is zeroed at once rather than tweened.
			game_over.playAgainButton.transform.localScale = Vector3.zero;

			SausageRun.Runtime.FreeCoinsDisplay.Instance.Hide();
			SausageRun.Runtime.FreeCoinsDisplay.Instance.ShowShopIcon();
			SausageRun.Managers.TimedOfferManager.Instance.Button.Hide();
			SausageRun.Managers.PiggyBankManager.HideMenuButton();
			SausageRun.Managers.PiggyBankManager.HideIndicator();
		}

		public static void ShowCoinsRV(GameplayUI controller)
		{
			MoveCoinsRV(controller, -1);
		}

		public static void HideCoinsRV(GameplayUI controller)
		{
			MoveCoinsRV(controller, +1);
		}

		/// <summary>
		/// The target is offset from the current anchored position, so Show and Hide need to
		/// alternate. For example, y 200 becomes -1300 after Show and 200 again after Hide, while
		/// two Shows in a row give -2800. A call made mid-tween offsets from the mid-tween
		/// position.
		/// </summary>
		static void MoveCoinsRV(GameplayUI controller, int direction)
		{
			RectTransform rt = controller.gameOver.rewardVideoButton.GetComponent<RectTransform>();
			Vector2 target = rt.anchoredPosition + new Vector2(0, direction * 1500);
			LeanTween.move(rt, target, UpdateTime).setEaseOutBack();
		}

		public static void FadeBestScoreBackground(GameplayUI controller)
		{
			HUD hud = controller.hud;
			// Does nothing unless the star is active in the hierarchy. Otherwise it fades the
			// overlay alpha from 1 to 0 and fires the reset trigger on the score animator.
			if (!hud.bestScoreStar.activeInHierarchy)
				return;

			ForegroundUI ui = controller.ui;
			GameObject fade = ui.fade.gameObject;
			LeanTween.value(fade, controller.setFadeAlpha, 1, 0, UpdateTime).setEaseOutQuad();
			controller.setTrigger(hud.scoreAnimator, StringHelper.reset);
		}
	}
}
