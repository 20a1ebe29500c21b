/*
 * Wraps game analytics events. Each public method builds a parameter dictionary and routes it
 * through Send or SendEnd, which add game_time and pass the event to PSDKManager. They drop the
 * event when the PSDK is not ready. The timed events "Run" and "Run_attempt" are opened by the
 * start_ methods and closed by the matching end_ methods. end_run reads the static RunData values,
 * and obstacles_users reads RunCounter, which keeps a run count in PlayerPrefs and times the
 * current run in memory.
 */
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Project.Scripts.Utils;

namespace Assets.Project.Scripts.Utils
{
	public static class LogFlurry
	{
		/// <summary>
		/// Logs the store-specific id as item_id through Send. It then reports the localized price
		/// and currency code to analyticsService directly, so that report is not held back by
		/// Send's isPsdkReady check.
		/// </summary>
		public static void iap_purchase_completed(Product product)
		{
			string priceString = product.metadata.localizedPrice.ToString();
			string currencyCode = product.metadata.isoCurrencyCode;

			string item_name = product.definition.storeSpecificId;
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add("item_id", item_name);
			Send("iap_purchase_completed", logData);

			Singleton<PSDKManager>.Instance.analyticsService.ReportPurchase(priceString, currencyCode, item_name);
		}

		public static void iap_purchase(string item_name)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			// item_id here is what IAPManager.getStoreID returns for item_name, not item_name
			// itself.
			logData.Add("item_id", Singleton<IAPManager>.Instance.getStoreID(item_name));
			Send("iap_purchase", logData);
		}

		public static void start_run_attempt()
		{
			// Opens the timed Run_attempt event, which carries only game_time; end_run_attempt
			// closes it through SendEnd.
			Send("Run_attempt", true);
		}

		public static void end_run_attempt()
		{
			SendEnd("Run_attempt");
		}

		public static void start_run()
		{
			var logData = new Dictionary<string, object>();
			// Opens Run as a timed event; end_run closes it with the outcome fields.
			Send("Run", logData, timed: true);
		}

		public static void end_run(int score)
		{
			var logData = new Dictionary<string, object>();
			// The values come from the static RunData as they stand when end_run is called;
			// RunData.Reset clears them.
			logData.Add("fail_reason", RunData.Killer);
			logData.Add("option_to_revive", RunData.ReviveShown ? "yes" : "no");
			logData.Add("revived", RunData.ReviveUsed ? "yes" : "no");
			logData.Add("score", ParseScore(score));
			SendEnd("Run", logData);
		}

		/// <summary>
		/// Buckets the score: up to 10 stays exact, 11 to 100 is rounded down to a multiple of 10,
		/// 101 to 1000 is rounded down to a multiple of 25, and above 1000 gives "1000+". For
		/// example, 57 gives "50", 437 gives "425", 1000 gives "1000" and 1001 gives "1000+".
		/// Negative scores fall into the first exact branch.
		/// </summary>
		static string ParseScore(int score)
		{
			if (score > 1000)
			{
				return "1000+";
			}

			if (score <= 10)
			{
				return score.ToString();
			}

			if (score <= 100)
			{
				int mod = score % 10;
				return (score - mod).ToString();
			}
			else
			{
				int mod = score % 25;
				return (score - mod).ToString();
			}
		}

		public static void Special_offer_impression(string skin_pack)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add("skin_pack", skin_pack);
			Send("Special_offer_impression", logData);
		}

		public static void Special_offer_click(string skin_pack)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add("skin_pack", skin_pack);

			Send("Special_offer_click", logData);
		}

		/// <summary>
		/// Only item types that GeneratePickupEventName names are logged, and others return early.
		/// The key is the lowercased PickupEventType name and the value is the ItemType value
		/// itself.
		/// </summary>
		public static void pickup(PickupEventType event_type, ItemType pickup)
		{
			string event_name = GeneratePickupEventName(pickup);
			if (string.IsNullOrEmpty(event_name))
				return;

			string key = event_type.ToString().ToLower();
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add(key, pickup);

			Send(event_name, logData);
		}

		static string GeneratePickupEventName(ItemType pickup_type)
		{
			// Fridge, Shrink and Bun share power_ups, and Enlarge alone maps to negative_power.
			// The empty string tells pickup to skip the item.
			switch (pickup_type)
			{
				case ItemType.Fridge:
				case ItemType.Shrink:
				case ItemType.Bun:
					return "power_ups";
				case ItemType.Enlarge:
					return "negative_power";
				default:
					return string.Empty;
			}
		}

		public static void obstacles_users(ObstacleEventType event_type, string obstacle_name)
		{
			string key = event_type.ToString().ToLower();
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add(key, obstacle_name);

			// GetCurrentRunCount writes 0 first if no count is stored. The count rises at each run
			// start, so counts 0 to 5, up to and including the fifth run, choose the new-users
			// event.
			int run_count = RunCounter.GetCurrentRunCount();
			string event_name = run_count <= 5 ? "obstacles_for_new_users" : "obstacles_for_old_users";
			Send(event_name, logData);
		}

		public static void tutorial_pass_first_obsticle(TutorialStepState state)
		{
			tutorial_step("tutorial_pass_first_obsticle", state);
		}

		public static void tutorial_release_tap(TutorialStepState state)
		{
			tutorial_step("tutorial_release_tap", state);
		}

		public static void tutorial_tap_and_hold(TutorialStepState state)
		{
			tutorial_step("tutorial_tap_and_hold", state);
		}

		static void tutorial_step(string event_name, TutorialStepState state)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			// Any state other than Start is reported as step_complete.
			string state_string = state == TutorialStepState.Start ? "step_start" : "step_complete";
			logData.Add("action", state_string);

			Send(event_name, logData);
		}

		public static void Skins_unlock(string value)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add("skin_name", value);
			Send("Skins_unlock", logData);
		}

		public static void Skins_selected(string value)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add("skin_name", value);
			Send("Skins_selected", logData);
		}

		public static void Skins_affordable_impression(object value)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			// value is typed object, so whatever the caller passes is logged unchanged.
			logData.Add("skin_name", value);
			Send("Skins_affordable_impression", logData);
		}

		public static void Skins_shop_highlight()
		{
			Send("Skins_shop_highlight");
		}

		public static void Skins_shop_no_highlight_click()
		{
			Send("Skins_shop_no_highlight_click");
		}

		public static void Skins_shop_highlight_click()
		{
			Send("Skins_shop_highlight_click");
		}

		public static void RV_main_screen_get_coins_click()
		{
			Send("RV_main_screen_get_coins_click");
		}

		public static void RV_main_screen_get_coins_impression()
		{
			Send("RV_main_screen_get_coins_impression");
		}

		public static void Shop_click()
		{
			Send("Shop_click");
		}

		public static void Skins_shop_clicked()
		{
			Send("Skins_shop_clicked");
		}

		public static void RV_revive_click()
		{
			Send("RV_revive_click");
		}

		public static void RV_revive_impression()
		{
			Send("RV_revive_impression");
		}

		public static void Skins_left_tab_impression()
		{
			Send("Skins_left_tab_impression");
		}

		public static void Skins_right_tab_impression()
		{
			Send("Skins_right_tab_impression");
		}

		public static void RV_shop_get_coins_impression()
		{
			Send("RV_shop_get_coins_impression");
		}

		public static void RV_shop_get_coins_click()
		{
			Send("RV_shop_get_coins_click");
		}

		public static void Daily_bonus_collected()
		{
			Send("Daily_bonus_collected");
		}

		public static void Daily_bonus_reached()
		{
			Send("Daily_bonus_reached");
		}

		public static void Social_share_click()
		{
			Send("Social_share_click");
		}

		/// <summary>
		/// Events without parameters still go through the dictionary overload so they receive
		/// game_time.
		/// </summary>
		static void Send(string event_name, bool timed = false)
		{
			Send(event_name, new Dictionary<string, object>(), timed);
		}

		/// <summary>
		/// Returns without logging or queuing when the PSDK is not ready. Otherwise it adds
		/// game_time to the caller's dictionary. Dictionary.Add throws if that key is already
		/// present, so a dictionary can't carry game_time in or be sent twice.
		/// </summary>
		static void Send(string event_name, Dictionary<string, object> data, bool timed = false)
		{
			if (!Singleton<PSDKManager>.Instance.isPsdkReady)
				return;

			data.Add("game_time", PSDKManager.GetGameTime());
			Singleton<PSDKManager>.Instance.logEvent(event_name, data, timed);
		}

		static void SendEnd(string event_name)
		{
			SendEnd(event_name, new Dictionary<string, object>());
		}

		/// <summary>
		/// Uses the same readiness check and game_time rule as Send, but closes a timed event
		/// through logEndEvent.
		/// </summary>
		static void SendEnd(string event_name, Dictionary<string, object> data)
		{
			if (!Singleton<PSDKManager>.Instance.isPsdkReady)
				return;

			data.Add("game_time", PSDKManager.GetGameTime());
			Singleton<PSDKManager>.Instance.logEndEvent(event_name, data);
		}
	}

	/// <summary>
	/// The run count persists under PrefKey, while the start and end times are static fields that
	/// hold only for the current app session.
	/// </summary>
	public static class RunCounter
	{
		public const string PrefKey = "player_run_count";
		private static bool mIsRunActive = false;
		private static System.DateTime mRunStartTime;
		private static System.DateTime mRunEndTime;

		public static int GetCurrentRunCount()
		{
			Validate();
			return PlayerPrefs.GetInt(PrefKey);
		}

		/// <summary>
		/// Records the start time and marks the run active before bumping the stored count. Set
		/// writes through PlayerPrefs.SetInt without calling Save.
		/// </summary>
		public static void OnRunStarted()
		{
			mRunStartTime = System.DateTime.Now;
			mIsRunActive = true;

			IncrementRunCount();
		}

		public static void OnRunEnded()
		{
			// Only the first end after a start records a time; later calls keep that end time.
			if (mIsRunActive)
			{
				mRunEndTime = System.DateTime.Now;
				mIsRunActive = false;
			}
		}

		/// <summary>
		/// While a run is active it measures up to now, and after the run it measures up to the
		/// recorded end. Before any run, both times are the DateTime default, giving 0. For
		/// example, a run started 12.5 s ago and still going returns 12.5.
		/// </summary>
		public static float GetCurrentRunDuration()
		{
			System.DateTime endTime = mIsRunActive ? System.DateTime.Now : mRunEndTime;
			System.TimeSpan duration = endTime - mRunStartTime;
			return (float)duration.TotalSeconds;
		}

		static void IncrementRunCount()
		{
			int count = GetCurrentRunCount();
			Set(count + 1);
		}

		/// <summary>
		/// Makes a first-ever read return 0 and leaves the key stored.
		/// </summary>
		static void Validate()
		{
			if (!PlayerPrefs.HasKey(PrefKey))
			{
				Set(0);
			}
		}

		static void Set(int value)
		{
			PlayerPrefs.SetInt(PrefKey, value);
		}
	}
}
