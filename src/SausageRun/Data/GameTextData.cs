/*
 * ScriptableObject of localized UI strings, loaded from the Resources path "Data/GameTextData" on
 * the first read of Instance and cached in a static field. Callers read a field such as scoreMask
 * and call Get or GetCurrent on that GameText.
 */
using UnityEngine;

namespace SausageRun.Data
{
	public class GameTextData : ScriptableObject
	{
		public GameText freeCoinsMask;
		public GameText scoreMask;
		public GameText trialMask;
		public GameText lastTrialLeft;
		
		public GameText enlargePowerUp;
		public GameText shrinkPowerUp;
		public GameText fridgePowerUp;
		public GameText bunPowerUp;

		public GameText unavailable;
		
		public GameText iosRestorePurchase;

        public GameText iosSocialError;
        public GameText androidSocialLeaderboardError;
        public GameText androidSocialAchievementsError;
        public GameText androidSocialLogOut;
		public GameText rvError;

        public GameText googlePlaySignIn;
        public GameText googlePlaySignOut;

        public GameText loginLeaderboards;

		public GameText offerTimeMask;

		private static GameTextData _instance;
		public static GameTextData Instance
		{
			get { return GetInstance(); }
		}

		private static GameTextData GetInstance()
		{
			// A null load result is not cached, so every later read of Instance calls
			// Resources.Load again.
			if (_instance != null) { return _instance; }
			return _instance = Resources.Load<GameTextData>("Data/GameTextData");
		}
	}
}
