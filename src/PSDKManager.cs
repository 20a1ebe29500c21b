/*
 * Wraps the PSDK plugin for the game. Awake subscribes to its event system, and Start runs setup
 * and fetches the banner, rewarded-ad, location and analytics services. Interstitial locations are
 * reported and shown through the location manager unless the no-ads flag stored in PlayerPrefs is
 * set. The shown, failed and closed callbacks toggle banners, the interstitialShowing flag, game
 * audio and the GameplayUI touch block. Play time carries across sessions by adding Time.time
 * minus deltaTime to a PlayerPrefs total on pause and on quit.
 */
using System;
using System.Collections.Generic;
using TabTale.Plugins.PSDK;
using SausageRun;
using SausageRun.Data;
using SausageRun.Utilities;
using UnityEngine;
using SausageRun.Components.Popups;

public class PSDKManager : Singleton<PSDKManager>
{
    // Public variables.
    public static bool noAds
    {
        // A missing key reads as false, so ads stay on until noAds is set; the setter calls Save
        // so the new value is written to disk at once rather than at quit.
        get
        {
            bool value = false;
            if (PlayerPrefs.HasKey(StringHelper.noAds))
            {
                value = PlayerPrefs.GetInt(StringHelper.noAds) == 1;
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt(StringHelper.noAds, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Becomes true in onPsdkReady, or when the sessionStart location closes, fails to load or
    /// fails to show.
    /// </summary>
    [HideInInspector]
    public bool initialized { get; private set; }
    [HideInInspector]
    public float accumulatedTime
    {
        get
        {
            var value = 0f;
            // Seconds of play from earlier pauses and quits; 0 when nothing has been saved yet.
            if (PlayerPrefs.HasKey(StringHelper.accumulatedTime))
            {
                value = PlayerPrefs.GetFloat(StringHelper.accumulatedTime);
            }
            return value;
        }
        private set
        {
            PlayerPrefs.SetFloat(StringHelper.accumulatedTime, value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Time.time at the last pause, subtracted so each pause or quit adds only the time since the
    /// previous pause.
    /// </summary>
    [HideInInspector]
    public float deltaTime { get; private set; }
    [HideInInspector]
    public bool interstitialShowing { get; private set; }
    [HideInInspector]
    public bool isPsdkReady { get; private set; }
    // Private variables.
    private IPsdkBanners banner;
    private IPsdkRewardedAds rewardedAdsService;
    private IPsdkLocationManagerService locationManager;
    public IPsdkAnalytics analyticsService;
    /// <summary>
    /// True until the first restart-type resume event; that first event is treated as the launch,
    /// and later ones as returns from background.
    /// </summary>
    private bool firstRun = true;
    private float timeoutTimer;
    /// <summary>
    /// Plays the sounds requested by the app shelf events; Awake makes sure it is set.
    /// </summary>
    private AudioSource _as;

    // Overrides.
    protected override void Awake()
    {
        this.deltaTime = 0f;
        this.interstitialShowing = false;
        this.initialized = false;
        this.isPsdkReady = false;
        this.timeoutTimer = 5f;
        base.Awake();
        
        // Reuses an existing AudioSource or adds one, so the app shelf handlers always have a
        // source to play on.
        _as = GetComponent<AudioSource>();
        if (_as == null)
        {
            _as = gameObject.AddComponent<AudioSource>();
        }
        // Connect to PSDK events.
        PsdkSingleton<PsdkEventSystem>.Instance.onPsdkReady += this.onPsdkReady;
        PsdkSingleton<PsdkEventSystem>.Instance.onResumeEvent += this.onResumeEvent;
        PsdkSingleton<PsdkEventSystem>.Instance.onPlaySoundEvent += sound => this.appShelfOnPlaySound(sound);
        PsdkSingleton<PsdkEventSystem>.Instance.onStartAnimationEndedEvent += () => this.appShelfOnStartAnimationEnded();
        PsdkSingleton<PsdkEventSystem>.Instance.pauseGameMusicEvent += this.pauseGameMusicEvent;
        PsdkSingleton<PsdkEventSystem>.Instance.onShownEvent += this.onShown;
        PsdkSingleton<PsdkEventSystem>.Instance.onShownFailedEvent += this.onShownFailedEvent;
        PsdkSingleton<PsdkEventSystem>.Instance.onLocationFailedEvent += this.onLocationFailed;
        PsdkSingleton<PsdkEventSystem>.Instance.onLocationLoadedEvent += this.onLocationLoadedEvent;
        PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent += this.onClosed;
    }

    // Handlers.
    private void Start()
    {
        // If setup fails, all four service fields stay null; each method that uses them checks for
        // null first, so the game runs without ads or analytics.
        if (!PSDKMgr.Instance.Setup(null, null))
        {
            // Failed to initialize PSDK.
            return;
        }
        // PSDK initialization was successful... Continue...
        IPsdkAppLifeCycleManager appLifeManager = PSDKMgr.Instance.GetAppLifecycleManager();
        // Configure Session parameters. Parameters values are in seconds.
        appLifeManager.SetConfigParams(300L, 3600L, 10L);

        //  Initialize services.
        this.banner = PSDKMgr.Instance.GetBannersService();
        this.rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService();
        this.locationManager = PSDKMgr.Instance.GetLocationManagerService();
        this.analyticsService = PSDKMgr.Instance.GetAnalyticsService();
    }

    public void Update()
    {
        // On Android the back key goes to PSDK first; if PSDK handles the press and returns true,
        // the game's own back handling is skipped.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (PSDKMgr.Instance.OnBackPressed())
            {
                return;
            }
            Singleton<GameplayUI>.Instance.processBackButton();
        }
    }

    private void OnApplicationQuit()
    {
        // Example: with a saved total of 600, Time.time at 900 and deltaTime at 300, the stored
        // total becomes 1200.
        this.accumulatedTime = this.accumulatedTime + Time.time - this.deltaTime;
    }

    private void OnApplicationPause(bool pause)
    {
        // Only pausing updates the total; moving deltaTime to now makes the next pause or quit add
        // only the time after this point, so no second is counted twice.
        if (!pause)
        {
            return;
        }
        this.accumulatedTime = this.accumulatedTime + Time.time - this.deltaTime;
        this.deltaTime = Time.time;
    }

    /// <summary>
    /// Marks PSDK ready, tries the sessionStart interstitial, notifies GameplayUI, and lifts the
    /// touch block that onResumeEvent raised.
    /// </summary>
    private void onPsdkReady()
    {
        this.isPsdkReady = true;
        this.initialized = true;
        showSessionStart();
        Singleton<GameplayUI>.Instance.onPsdkReady();
        Singleton<GameplayUI>.Instance.TouchBlock.SetLoggedActive(false);
    }

    private void onResumeEvent(AppLifeCycleResumeState rs)
    {
        Log.Message("PSDK Manager::Handling Resume Event::{0}", rs);
        // Touches stay blocked until PSDK readiness or the close of an ad lifts the block.
        Singleton<GameplayUI>.Instance.TouchBlock.SetLoggedActive(true);
        // The first restart state signals AppIsReady directly, and later restart states go to
        // GameplayUI's restart handler; every other state signals readiness right away.
        switch (rs)
        {
            case AppLifeCycleResumeState.ALCRS_RESTART_APP:
                if (!firstRun)
                {
                    Log.Message("PSDK Manager::Handling Resume Event");
                    Singleton<GameplayUI>.Instance.HandleAppRestartAfterReturnFromBackground();
                }
                else
                {
                    Log.Message("PSDK Manager::Handling Resume Event::First Run");
                    firstRun = false;
                    this.psdkReady();
                }
                break;
            default:
                this.psdkReady();
                break;
        }
    }

    public bool IsAppLifeCycleFirstRun()
    {
        // Calls OnResume and reports whether it returned the restart state; with no lifecycle
        // manager this counts as a first run.
        var appLifeManager = PSDKMgr.Instance.GetAppLifecycleManager();
        if (appLifeManager == null)
        {
            return true;
        }
        return appLifeManager.OnResume() == AppLifeCycleResumeState.ALCRS_RESTART_APP;
    }

    public void pauseGameMusicEvent(bool pause)
    {
        Singleton<AudioManager>.Instance.UpdateAudioPlayback(!pause);
    }

    public void psdkReadyAfterFirstRun()
    {
        // Before the first restart resume has been handled, onResumeEvent signals readiness
        // itself, so this call does nothing.
        if (!firstRun)
        {
            this.psdkReady();
        }
    }

    public void psdkReady()
    {
        PSDKMgr.Instance.AppIsReady();
    }

    public void showBanners()
    {
        // Banners never appear while noAds is set; hideBanners does not check that flag.
        if (banner != null && !noAds)
        {
            banner.Show();
        }
    }

    public void hideBanners()
    {
        if (banner != null)
        {
            banner.Hide();
        }
    }

    public bool IsRewardVideoReady()
    {
        // Fetches the service again while the field is still null, so a call made before Start can
        // still find it; returns false when no service exists.
        if (rewardedAdsService == null)
        {
            rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService();
        }
        if (rewardedAdsService != null)
        {
            return rewardedAdsService.IsAdReady();
        }
        return false;
    }

    public bool showRewardVideo()
    {
        var adReady = IsRewardVideoReady();
        // ShowAd is called only when the ad is ready, so a missing service is never used.
        var adPlayed = adReady && rewardedAdsService.ShowAd();
        return adReady && adPlayed;
    }

    public bool showMoreApps()
    {
        if (locationManager == null)
        {
            return false;
        }
        locationManager.ReportLocation("moreApps");
        // Show returns a number, and zero is treated as not shown; unlike the other locations,
        // moreApps does not check noAds.
        return locationManager.Show("moreApps") != 0;
    }

    public bool showFail()
    {
        return showLocation(StringHelper.fail);
    }

    public bool showReplay()
    {
        return showLocation(StringHelper.retry);
    }

    /// <summary>
    /// Shared by the fail and retry locations. It reports the location, then shows it, and logs an
    /// ad impression only when Show returns nonzero.
    /// </summary>
    private bool showLocation(string location_name)
    {
        if (noAds)
        {
            return false;
        }
        if (locationManager == null)
        {
            return false;
        }
        locationManager.ReportLocation(location_name);
        if(locationManager.Show(location_name) == 0) {
            return false;
        }
        LogFlurryOld.ad_show();
        return true;
    }

    /// <summary>
    /// The same steps as showLocation for the sessionStart location, without a result; it runs both
    /// when PSDK becomes ready and when that location finishes loading.
    /// </summary>
    public void showSessionStart()
    {
        if (noAds || locationManager == null)
        {
            return;
        }
        locationManager.ReportLocation("sessionStart");
        if (locationManager.Show("sessionStart") == 0) {
            return;
        }
        LogFlurryOld.ad_show();
    }

    public void logEvent(string name, Dictionary<string, object> eventParams, bool timed = false)
    {
        // Events are dropped without notice when no analytics service was obtained.
        if (analyticsService != null)
        {
            analyticsService.LogEvent(1, name, eventParams, timed);
        }
    }

    public void logEndEvent(string name, Dictionary<string, object> eventParams)
    {
        if (analyticsService != null)
        {
            analyticsService.EndLogEvent(name, eventParams);
        }
    }

    public static int GetGameTime()
    {
        // Minutes played, rounded. Example: 1500 saved seconds plus Time.time 400 minus deltaTime
        // 100 gives 1800 s, which is 30.
        return Mathf.RoundToInt((Singleton<PSDKManager>.Instance.accumulatedTime + Time.time - Singleton<PSDKManager>.Instance.deltaTime) / 60f);
    }

    /// <summary>
    /// While an interstitial is up, banners are hidden and game audio is paused; onClosed undoes
    /// both.
    /// </summary>
    private void onShown(string location, long attributes)
    {
        hideBanners();
        this.interstitialShowing = true;
        Singleton<AudioManager>.Instance.UpdateAudioPlayback(false);
    }

    private void onShownFailedEvent(string location, long attributes)
    {
        // A failed sessionStart still sets initialized, so the flag becomes true whether or not
        // that ad appears.
        if (location.Equals("sessionStart"))
        {
            this.initialized = true;
        }
        showBanners();
        this.interstitialShowing = false;
        Singleton<GameplayUI>.Instance.OnApplicationPause(false);
    }

    private void onLocationLoadedEvent(string location, long attributes)
    {
        // A loaded sessionStart is shown only on the map menu or while paused in game, so a load
        // that arrives during an unpaused level is not shown.
        if (!location.Equals("sessionStart"))
        {
            return;
        }
        GameplayUI gui = Singleton<GameplayUI>.Instance;
        bool isInPause = gui.ui.pausePanel.gameObject.activeInHierarchy && gui.CurrentState == GameState.InGame;
        if (gui.CurrentState == GameState.MenuMap || isInPause)
        {
            this.showSessionStart();
        }
    }

    private void onLocationFailed(string location, string message)
    {
        if (location.Equals("sessionStart"))
        {
            this.initialized = true;
        }
        showBanners();
        this.interstitialShowing = false;
        Singleton<GameplayUI>.Instance.OnApplicationPause(false);
    }

    /// <summary>
    /// Besides the cleanup shared with the failure handlers, this lifts the touch block and resumes
    /// game audio, undoing onResumeEvent and onShown.
    /// </summary>
    private void onClosed(string location, long attributes)
    {
        if (location.Equals("sessionStart"))
        {
            this.initialized = true;
        }
        showBanners();
        this.interstitialShowing = false;
        Singleton<GameplayUI>.Instance.OnApplicationPause(false);
        Singleton<GameplayUI>.Instance.TouchBlock.SetLoggedActive(false);
        Singleton<AudioManager>.Instance.UpdateAudioPlayback(true);
    }

    private void appShelfOnPlaySound(AudioClip ac)
    {
        _as.clip = ac;
        _as.Play();
    }

    private void appShelfOnStartAnimationEnded()
    {
        _as.Stop();
    }
}
