// Stand-in for the TabTale PSDK (ads, app life cycle, analytics): a rewarded ad is always ready and closes watched on a later frame,
// interstitial locations show nothing, banners keep a flag, analytics events print a line each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public enum AppLifeCycleResumeState { ALCRS_NEW_SESSION, ALCRS_RESUME, ALCRS_RESTART_APP }

    public interface IPsdkAnalytics
    {
        void LogEvent(long targets, string eventName, IDictionary<string, object> eventParams, bool timed);
        void EndLogEvent(string eventName, IDictionary<string, object> eventParams);
        void ReportPurchase(string price, string currency, string productId);
    }

    public interface IPsdkAppLifeCycleManager
    {
        AppLifeCycleResumeState OnResume();
        void SetConfigParams(long sessionTime, long restartTime, long minBackgroundTime);
    }

    public interface IPsdkAppsFlyer
    {
        IPsdkAppsFlyer GetImplementation();
        void ReportPurchase(string price, string currency);
    }

    public interface IPsdkBanners
    {
        bool Show();
        void Hide();
    }

    public interface IPsdkLocationManagerService
    {
        long Show(string location);
        void ReportLocation(string location);
    }

    public interface IPsdkRewardedAds
    {
        bool IsAdReady();
        bool ShowAd();
    }

    public class PsdkSingleton<T> where T : new()
    {
        static T instance;
        public static T Instance { get { return instance == null ? instance = new T() : instance; } }
        internal static void Reset() { instance = default(T); }
    }

    public class PsdkEventSystem
    {
        public Action onPsdkReady;
        public Action onRewardedAdIsNotReadyEvent;
        public Action onStartAnimationEndedEvent;
        public Action<AppLifeCycleResumeState> onResumeEvent;
        public Action<AudioClip> onPlaySoundEvent;
        public Action<bool> onRewardedAdDidClosedWithResultEvent;
        public Action<bool> pauseGameMusicEvent;
        public Action<string, long> onClosedEvent;
        public Action<string, long> onLocationLoadedEvent;
        public Action<string, long> onShownEvent;
        public Action<string, long> onShownFailedEvent;
        public Action<string, string> onLocationFailedEvent;
    }

    public class PSDKMgr : IPsdkAnalytics, IPsdkAppLifeCycleManager, IPsdkBanners, IPsdkLocationManagerService, IPsdkRewardedAds
    {
        static PSDKMgr instance = new PSDKMgr();
        public static PSDKMgr Instance { get { return instance; } }

        bool setUp;
        long restartTime = long.MaxValue;
        float pausedAt;
        public bool BannerShown { get; private set; }

        static PsdkEventSystem Events { get { return PsdkSingleton<PsdkEventSystem>.Instance; } }

        static void Later(Action action)
        {
            Action once = null;
            once = () =>
            {
                Engine.Step -= once;
                action();
            };
            Engine.Step += once;
        }

        /// <summary>Ready on a later frame; the first set-up of the app's run answers with a restart of the app.</summary>
        public bool Setup(string configJson = null, string language = null)
        {
            if (!setUp) Later(() => Events.onResumeEvent?.Invoke(AppLifeCycleResumeState.ALCRS_RESTART_APP));
            setUp = true;
            return true;
        }

        public void AppIsReady() { Later(() => Events.onPsdkReady?.Invoke()); }
        public bool OnBackPressed() { return false; }

        public IPsdkAnalytics GetAnalyticsService() { return setUp ? this : null; }
        public IPsdkAppLifeCycleManager GetAppLifecycleManager() { return setUp ? this : null; }
        public IPsdkBanners GetBannersService() { return setUp ? this : null; }
        public IPsdkLocationManagerService GetLocationManagerService() { return setUp ? this : null; }
        public IPsdkRewardedAds GetRewardedAdsService() { return setUp ? this : null; }

        public void LogEvent(long targets, string eventName, IDictionary<string, object> eventParams, bool timed)
        {
            Console.WriteLine("Analytics " + eventName + Format(eventParams));
        }

        public void EndLogEvent(string eventName, IDictionary<string, object> eventParams)
        {
            Console.WriteLine("Analytics end " + eventName + Format(eventParams));
        }

        public void ReportPurchase(string price, string currency, string productId)
        {
            Console.WriteLine("Analytics purchase " + productId + " " + price + " " + currency);
        }

        static string Format(IDictionary<string, object> eventParams)
        {
            return eventParams == null || eventParams.Count == 0 ? "" : " {" + string.Join(", ", eventParams.Select(p => p.Key + "=" + p.Value)) + "}";
        }

        public void SetConfigParams(long sessionTime, long restartTime, long minBackgroundTime) { this.restartTime = restartTime; }

        /// <summary>A return after restartTime seconds or more in the background restarts the app.</summary>
        public AppLifeCycleResumeState OnResume()
        {
            return Time.realtimeSinceStartup - pausedAt >= restartTime ? AppLifeCycleResumeState.ALCRS_RESTART_APP : AppLifeCycleResumeState.ALCRS_RESUME;
        }

        /// <summary>The host sends the app to the background or brings it back.</summary>
        public void ApplicationPause(bool pause)
        {
            if (pause) pausedAt = Time.realtimeSinceStartup;
            else if (setUp) Events.onResumeEvent?.Invoke(OnResume());
        }

        public bool Show() { return BannerShown = true; }
        public void Hide() { BannerShown = false; }

        public long Show(string location) { return 0; }
        public void ReportLocation(string location) { }

        public bool IsAdReady() { return true; }

        public bool ShowAd()
        {
            Later(() => Events.onRewardedAdDidClosedWithResultEvent?.Invoke(true));
            return true;
        }

        /// <summary>A new app start (the host builds the scene anew).</summary>
        public static void Restart()
        {
            instance = new PSDKMgr();
            PsdkSingleton<PsdkEventSystem>.Reset();
        }
    }
}
