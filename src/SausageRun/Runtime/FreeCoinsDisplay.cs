/*
 * Drives the free-coins HUD: a countdown counter, a claim button and a shop icon that slide
 * between shown and hidden positions with LeanTween. Awake stores each root's starting position as
 * its hidden target. Start subscribes to internet events and runs Initialize, which waits for a
 * connection and a set unbiased clock, makes sure a deadline is stored, then starts the countdown
 * and shows the HUD. Once the deadline in PlayerPrefs has passed, the button shows and the shop
 * icon hides; before that, the counter shows. Losing the connection hides the counter and button
 * and brings back the shop icon.
 */
using System;
using System.Collections;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime
{
	public class FreeCoinsDisplay : MonoBehaviour
	{
		public const float MoveTime = 0.3f;
		public float HoursInBetween = 6f;

		public RectTransform ShopRoot;
		public RectTransform CounterRoot;
		public RectTransform ButtonRoot;

		public Text CounterText;

		public bool PerformingCount;
		public bool Initialized;

		public Vector3 CounterShowTarget;
		public Vector3 ButtonShowTarget;
		public Vector3 ShopShowTarget;

		public static FreeCoinsDisplay Instance { get; private set; }
		public Vector3 CounterHiddenTarget { get; private set; }
		public Vector3 ButtonHiddenTarget { get; private set; }
		public Vector3 ShopHideTarget { get; private set; }

		public static GameState GameState => Singleton<GameplayUI>.Instance.CurrentState;

		/// <summary>
		/// Each access re-reads the deadline from PlayerPrefs through FindTargetTime.
		/// </summary>
		public bool FreeCoinsAvailable => TargetTime < UnbiasedTime.Instance.UtcNow();

		public DateTime TargetTime => FindTargetTime();

		#region Initialization

		public void Awake()
		{
			// The static Instance points at the most recently awakened display, which other code
			// such as the debug panel calls.
			Instance = this;

			Initialized = false;
			PerformingCount = false;

			// Positions taken from the scene layout become the hidden targets, while the Show
			// targets come from the serialized fields.
			CounterHiddenTarget = CounterRoot.transform.localPosition;
			ButtonHiddenTarget = ButtonRoot.transform.localPosition;
			ShopHideTarget = ShopRoot.transform.localPosition;

			Hide();
		}

		public void Start()
		{
			InternetManager.Instance.Connected += HandleInternetConnected;
			InternetManager.Instance.Disconnected += HandleInternetLost;
			StartCoroutine(Initialize());
		}

		public void OnDestroy()
		{
			// Unsubscribing stops the InternetManager from calling handlers on a destroyed
			// display.
			InternetManager.Instance.Connected -= HandleInternetConnected;
			InternetManager.Instance.Disconnected -= HandleInternetLost;
		}

		IEnumerator Initialize()
		{
			ShowShopIcon();
			while (!InternetManager.Instance.IsConnected)
			{
				yield return 0;
			}

			while (!UnbiasedTime.Instance.TimeSet)
			{
				yield return 0;
			}

			Initialized = true;

			// A missing deadline is written as one hour ago, so coins are available on first
			// launch.
			HandleTargetTimeExistance();
			StartCoroutine(PerformCount());

			Show();
		}

		public void Hide()
		{
			Debug.Log("Free Coins::Hiding");
			LeanTween.move(CounterRoot, CounterHiddenTarget, MoveTime).setEaseOutQuad();
			LeanTween.move(ButtonRoot, ButtonHiddenTarget, MoveTime).setEaseOutQuad();
		}

		public void ShowShopIcon()
		{
			LeanTween.move(ShopRoot, ShopShowTarget, MoveTime).setEaseOutQuad();
		}

		public void HideShopIcon()
		{
			LeanTween.move(ShopRoot, ShopHideTarget, MoveTime).setEaseOutQuad();
		}

		public void Show()
		{
			if (!InternetManager.Instance.IsConnected)
			{
				Hide();
				ShowShopIcon();
				return ;
			}

			// Before Initialize finishes, only the offline branch above moves anything.
			if (!Initialized)
				return ;

			var target = FreeCoinsAvailable ? ButtonShowTarget : CounterShowTarget;
			RectTransform root = FreeCoinsAvailable ? ButtonRoot : CounterRoot;

			LeanTween.move(root, target, MoveTime).setEaseOutQuad();

			var shopTarget = FreeCoinsAvailable ? ShopHideTarget : ShopShowTarget;
			LeanTween.move(ShopRoot, shopTarget, MoveTime).setEaseOutQuad();
		}

		#endregion

		#region Countdown

		IEnumerator PerformCount()
		{
			Debug.Log("Free Coins::Performing Countdown");
			PerformingCount = true;

			// The loop ends when the connection drops, and HandleInternetConnected restarts it
			// because PerformingCount is then false.
			while (InternetManager.Instance.IsConnected)
			{
				yield return 0;
				// If no connection, do not change the text.
				if (!InternetManager.Instance.IsConnected) continue;

				if (Initialized)
				{
					// With the deadline at 14:00 and the time now 13:30, leftover is 30 minutes;
					// it goes negative once the deadline passes.
					var leftover = TargetTime - UnbiasedTime.Instance.UtcNow();
					CounterText.text = StringHelper.GenerateTimeMask(leftover);
				}

				yield return 0;
			}
			
			Debug.Log("Free Coins::Countdown Finished");
			PerformingCount = false;
		}

		#endregion

		#region Utility

		private void HandleInternetConnected(object sender, EventArgs args)
		{
			Debug.Log("Free Coins::Handling::Internet Connected");

			// Show is skipped while in game, so a reconnect mid-run does not slide panels in.
			if (GameState != GameState.InGame && Initialized)
			{
				Show();
			}

			if (!PerformingCount)
				StartCoroutine(PerformCount());
		}

		private void HandleInternetLost(object sender, EventArgs args)
		{
			Debug.Log("Free Coins::Handling::Internet Lost");

			Hide();
			ShowShopIcon();
		}

		private DateTime FindTargetTime()
		{
			var fileTime = 0L;
			// The cooldown is a DateTime file-time number stored as a string. A missing or
			// unparsable value becomes a new deadline HoursInBetween ahead (six hours by default),
			// and that deadline is saved.
			bool success = long.TryParse(PlayerPrefs.GetString(StringHelper.freeCoinsCooldown), out fileTime);

			return success ? DateTime.FromFileTimeUtc(fileTime) : ResetTimeLeft(HoursInBetween);
		}

		private void HandleTargetTimeExistance()
		{
			if (!PlayerPrefs.HasKey(StringHelper.freeCoinsCooldown))
				ResetTimeLeft(-1);
		}

		private DateTime ResetTimeLeft(float time_frame)
		{
			Debug.LogFormat("Free Coins::Reset::Time Frame::{0}", time_frame);

			// A positive time_frame puts the deadline in the future and a negative one in the
			// past; -1 makes coins available at once.
			var time = UnbiasedTime.Instance.UtcNow().AddHours(time_frame);
			return SaveTargetTime(time);
		}

		private DateTime SaveTargetTime(DateTime time)
		{
			Prefs.SetTimeUtc(StringHelper.freeCoinsCooldown, time);
			return time;
		}

		#endregion
	}
}
