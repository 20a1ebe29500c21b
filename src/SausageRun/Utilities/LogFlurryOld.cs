/*
 * Sends older analytics events by building a fixed dictionary and calling PSDKManager.logEvent
 * directly, with no isPsdkReady check. RV, RV_impression and RV_complete are each sent from more
 * than one method and told apart only by the type value, REVIVE or COINS. RunData, declared with
 * them, holds the static per-run revive and killer values that LogFlurry.end_run reports. These
 * values live in memory only.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SausageRun.Utilities
{
	public static class LogFlurryOld
	{
		public static void rv_impression_revive()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
				{ "type", "REVIVE" },
			};

			Singleton<PSDKManager>.Instance.logEvent("RV_impression", logData);
		}

		public static void rv_coins()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
				{ "type", "COINS" },
			};

			Singleton<PSDKManager>.Instance.logEvent("RV", logData);
		}

		public static void shop_impression()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
			};

			Singleton<PSDKManager>.Instance.logEvent("iap_shop_impression", logData);
		}

		/// <summary>
		/// score is rounded to a whole number, for example 12.4 to 12. revive is true when
		/// first_death is false, and the event is logged as timed.
		/// </summary>
		public static void played(float score, bool first_death, ObstacleType obstacle)
		{
			var logData = new Dictionary<string, object>{
				{ "score", Mathf.RoundToInt(score) },
				{ "revive", !first_death },
				{ "game_time", PSDKManager.GetGameTime() },
				{ "fail_reason", obstacle.ToString() },
			};

			Singleton<PSDKManager>.Instance.logEvent("played", logData, true);
		}

		public static void ad_show()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
			};

			Singleton<PSDKManager>.Instance.logEvent("ad_show", logData);
		}

		public static void rv_completed_revive()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
				{ "type", "REVIVE" },
			};

			Singleton<PSDKManager>.Instance.logEvent("RV_complete", logData);
		}

		public static void rv_completed_coins()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
				{ "type", "COINS" },
			};

			Singleton<PSDKManager>.Instance.logEvent("RV_complete", logData);
		}

		public static void rv()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
				{ "type", "COINS" },
			};

			Singleton<PSDKManager>.Instance.logEvent("RV", logData);
		}

		public static void iap_shop()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
			};

			Singleton<PSDKManager>.Instance.logEvent("iap_shop", logData);
		}

		public static void rv_impression()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
				{ "type", "COINS" },
			};

			Singleton<PSDKManager>.Instance.logEvent("RV_impression", logData);
		}

		public static void rv_revive()
		{
			var logData = new Dictionary<string, object>{
				{ "game_time", PSDKManager.GetGameTime() },
				{ "type", "REVIVE" },
			};

			Singleton<PSDKManager>.Instance.logEvent("RV", logData);
		}
	}
}

namespace Assets.Project.Scripts.Utils
{
	public static class RunData
	{
		public static bool ReviveShown = false;
		public static bool ReviveUsed = false;
		public static ObstacleType Killer;

		/// <summary>
		/// The fields keep their values across runs until Reset sets both flags false and Killer to
		/// ObstacleType.None.
		/// </summary>
		public static void Reset()
		{
			ReviveShown = false;
			ReviveUsed = false;
			Killer = ObstacleType.None;
		}
	}
}
