using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TabTale.Plugins.PSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Project.Scripts.Utils;
using AssemblyCSharp;
using MovementEffects;
using SausageRun;
using SausageRun.Components.Popups;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.Runtime;
using SausageRun.ShopComponents;
using SausageRun.Utilities;
using SausuageRun.Utilities;
using SwitchButtonState = AssemblyCSharp.SwitchButtonState;
using Log = SausageRun.Utilities.Log;

public class GameplayUI : Singleton<GameplayUI> {

	#region Variables

    #region Unity References
    public GameObject managerPrefab;
	public GameObject uiPrefab;
    public GameObject audioManager;

    public RectTransform canvas;
    public Text fpsText;

    public MainMenu mainMenu;
    public HUD hud;
    public GameOver gameOver;

    public Animator feedbackAnimator;
    public Text feedbackText;
    public Animator shieldAnimator;
    public GameObject powerUpTimerBar;
    public RectTransform powerUpTimerBarFill;
    public GoldenSkinsPurchasePopup GoldSkinsPopup;
    #endregion

    #region Public Variables
	public const int trialCooldown = 25;
	public static bool lockGameplay = false;
	public static bool lockInterface = false;
	public static Text ObstacleCounter;

    public LanguageType Language;

    public SkinFrame NextSkin;
	public SausageFrame NextSausage;
    public GameObject TouchBlock;

    public ForegroundUI ui;
    public RectTransform mainUiRect;

    public GameState CurrentState;
    public GameState PreviousState;
    public bool OfferedTrial;

    public const float CoinGiftWaitPeriod = 6;
    public float fadeTimer;
	public float AchievementPopupTime = 105f;

    private string currentScene = string.Empty;
    private float fpsDeltaTime;
    #endregion

    #region Private Variables
	private bool firstGame = true;
	private static bool setResolution = true;

    public RewardedVideoType RewardedVideoType;
    private bool initialized = false;
    public bool IntroFinished;
    public bool AllowPopup;
    public bool TimedPopupActive;
    public float AchievementPopupTimePassed;
    public static bool showRateUsSession = true;
    private bool shopImressionLogRequired;

    public bool HandleAppRestartAfterReturnFromBackground_required;
    #endregion
    #endregion


    #region Properties
    public static bool isVibrateEnabled {
        get { return SausageRun.Utilities.Prefs.GetBoolean(StringHelper.isVibrateEnabled); }
        set { SausageRun.Utilities.Prefs.SetBoolean(StringHelper.isVibrateEnabled, value); }
    }

	public static bool isTutorialEnabled {
		get { return SausageRun.Utilities.Prefs.GetBoolean(StringHelper.isTutorialEnabled); }
		set { SausageRun.Utilities.Prefs.SetBoolean(StringHelper.isTutorialEnabled, value); }
	}
    public static bool showRateUs {
        get { return SausageRun.Utilities.Prefs.GetBoolean(StringHelper.showRateUs); }
        set { SausageRun.Utilities.Prefs.SetBoolean(StringHelper.showRateUs, value); }
    }
    public static int rateUsCount { 
        get { return SausageRun.Utilities.Prefs.GetInt(StringHelper.rateUsCount, 12); }
        set { SausageRun.Utilities.Prefs.SetInt(StringHelper.rateUsCount, value); }
    }
    public static int rateUsSessionCount { 
        get { return SausageRun.Utilities.Prefs.GetInt(StringHelper.firstRunCount, 0); }
        set { SausageRun.Utilities.Prefs.SetInt(StringHelper.firstRunCount, value); }
    }
    #endregion

    #region Events
    public event EventHandler PlayStarting;
    public event EventHandler GameOverStarting;
    #endregion

    public string GUID { get { return this.guid; } }

    public void SetState(GameState state) {
        this.PreviousState = this.CurrentState;
        this.CurrentState = state;
    }

	public DateTime freeCoinsCooldown
	{
        get
        {
            DateTime time = UnbiasedTime.Instance.UtcNow().AddHours( 6 );

            if ( !PlayerPrefs.HasKey( StringHelper.freeCoinsCooldown ) )
            {
                PlayerPrefs.SetString( StringHelper.freeCoinsCooldown, time.ToFileTimeUtc().ToString() );
                PlayerPrefs.Save();
            }

            long fileTime = 0;

            if ( Int64.TryParse( PlayerPrefs.GetString( StringHelper.freeCoinsCooldown ), out fileTime ) )
            {
                time = DateTime.FromFileTimeUtc( fileTime );
            }
            else
            {
                Debug.Log( "[BGP] FreeCoins: Converting PlayerPref failed, reseting cooldown" );
                PlayerPrefs.SetString( StringHelper.freeCoinsCooldown, time.ToFileTimeUtc().ToString() );
                PlayerPrefs.Save();
            }

            return time;
        }
        set
        {
            PlayerPrefs.SetString( StringHelper.freeCoinsCooldown, value.ToFileTimeUtc().ToString() );
            PlayerPrefs.Save();
        }
    }

    public bool firstPlay {
        get { return SausageRun.Utilities.Prefs.GetBoolean(StringHelper.firstPlay); }
        set { SausageRun.Utilities.Prefs.SetBoolean(StringHelper.firstPlay, value); }
    }

	private bool freeCoinsShop {
        get { return SausageRun.Utilities.Prefs.GetBoolean(StringHelper.freeCoinsShop); }
        set { SausageRun.Utilities.Prefs.SetBoolean(StringHelper.freeCoinsShop, value); }
    }

	public bool loginLeaderboards {
        get { return SausageRun.Utilities.Prefs.GetBoolean(StringHelper.loginLeaderboards); }
        set { SausageRun.Utilities.Prefs.SetBoolean(StringHelper.loginLeaderboards, value); }
    }

	public bool TimedAchievementReached {
        get { return AchievementPopupTimePassed > AchievementPopupTime; }
    }

	public IEnumerator<float> UseNext() {
        if( this.NextSkin != null ) {
            this.NextSkin.equip();
            yield return 0f;
        }

        yield return 0f;

        if( this.NextSausage != null ) {
            this.NextSausage.equip();
            yield return 0f;
        }

        this.NextSausage = null;
        this.NextSkin = null;
	}

    protected override void Awake()
    {
        IntroFinished = false;
        Language = FindSystemLanguage();
        GetComponent<SausageRun.Runtime.LanguageManager>().ActivateLanguage(Language);

        InternetManager.Generate();
        SausuageRun.Data.MerchandiseData.Instance.Initialize();
		base.Awake();


        SetState(GameState.MainMenu);
        Input.multiTouchEnabled = false;

        Canvas canvas = GetComponent<Canvas>();
        if (canvas.worldCamera == null)
        {
            canvas.worldCamera = Camera.main;
        }

        Application.targetFrameRate = 60;

        DontDestroyOnLoad( Instantiate( this.managerPrefab ) );

        // this should never get created- but it can be done by accident during dev
        if(AudioManager.Instance == null)
        {
            DontDestroyOnLoad( Instantiate( this.audioManager ) );
        }
    }

    private LanguageType FindSystemLanguage() {
        SystemLanguage lang = Application.systemLanguage;
        switch (lang) {
            case SystemLanguage.Japanese:
                return LanguageType.Japanese;
            case SystemLanguage.Korean:
                return LanguageType.Korean;
            default:
                return LanguageType.English;
        }
    }

    public void Start()
    {
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate(); // required for achivements etc to work

		currentScene = SceneManager.GetActiveScene().name;

		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdDidClosedWithResultEvent += HandleRewardedAdClosed;
        PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdIsNotReadyEvent += HandleRewardedAdNotReady;

        StartCoroutine(_intro());
	}

    public void onPsdkReady()
    {
        lockInterface = false;

        if (shopImressionLogRequired)
        {
            LogFlurryOld.shop_impression();
            shopImressionLogRequired = false;
        }
    }

	private void Update() {
        if ( this.HandleAppRestartAfterReturnFromBackground_required )
        {
            this.HandleAppRestartAfterReturnFromBackground_required = false;
            #pragma warning disable 0612
            Timing.RunCoroutine( _HandleAppRestartAfterReturnFromBackground(), this.guid );
			#pragma warning restore 0612
            return;
		}

        if (TimedPopupActive)
        {
            AchievementPopupTimePassed += Time.deltaTime;
        }
	}

	private void LateUpdate() {

		if(!initialized) {
			return;
		}

		hud.coinsText.text = string.Format(StringHelper.simple, Player.coins);
        ui.coinShop.coins.text = string.Format(StringHelper.simple, Player.coins);

        if (Singleton<Player>.Instance.isAlive) {
            hud.scoreText.text = string.Format(StringHelper.simple, Mathf.RoundToInt(Singleton<Player>.Instance.score));

            string mask = GameTextData.Instance.scoreMask.GetCurrent();
            string text = string.Format(mask, Singleton<Player>.Instance.bestScore);

            hud.bestScoreText.GetComponent<TextDisplayPack>().Set(text);
        }

		if( !this.ui.coinShop.window.gameObject.activeInHierarchy ) {
			return;
		}

		if( Application.internetReachability != NetworkReachability.NotReachable ) {
			if(!this.ui.coinShop.smallCoins.interactable) {
				this.ui.coinShop.noAds.interactable = true;
				this.ui.coinShop.smallCoins.interactable = true;
                this.ui.coinShop.bigCoins.interactable = true;
				this.ui.coinShop.window.updateText();
			}
		} else {
			if(this.ui.coinShop.smallCoins.interactable) {
				this.ui.coinShop.noAds.interactable = false;
				this.ui.coinShop.smallCoins.interactable = false;
                this.ui.coinShop.bigCoins.interactable = false;
				this.ui.coinShop.window.updateText();
			}
		}
	}

    public void CloseInterstitialTap() {
        SwitchButtonState.Deactivate(hud.InterstitialTap);
        hud.pauseButton.GetComponent<Button>().interactable = true;
    }

    public void ActivateInterstitialTap() {
        SwitchButtonState.ForceActivate(hud.InterstitialTap);
        hud.pauseButton.GetComponent<Button>().interactable = false;
        hud.InterstitialTap.GetComponentInChildren<Text>().color = new Color(0, 0, 0, 0);
    }

	public void OnApplicationPause(bool is_paused) {
        if (!is_paused) {
            CheckIfGpgsLoggedOut();
        }

		this.TouchBlock.SetLoggedActive(is_paused);

		if (!is_paused && this.hud.InterstitialTap.activeSelf) {
			this.hud.InterstitialTap.GetComponentInChildren<Text>().color = Color.white;
		}

		if(
			is_paused
			&& !GameplayUI.lockGameplay
			&& this.initialized
			&& Singleton<Player>.Instance.isAlive
			&& Singleton<Player>.Instance.isActive
			&& !this.ui.settings.gameObject.activeInHierarchy
			&& !this.ui.shopDialog.gameObject.activeInHierarchy
			&& !this.ui.pausePanel.gameObject.activeInHierarchy
			&& !this.ui.continueUI.gameObject.activeInHierarchy
			&& !this.ui.warningDialog.gameObject.activeInHierarchy
			&& !this.ui.trialOverDialog.gameObject.activeInHierarchy
			&& !this.ui.rateUsDialog.gameObject.activeInHierarchy
			&& !this.hud.InterstitialTap.activeSelf
		) {

			if( this.hud.countdown.gameObject.activeSelf ) {
				this.hud.countdown.gameObject.SetActiveCustom( false );
				Time.timeScale = 1;
				Timing.KillCoroutines( this._countdown_handler );
			}

            if( Time.timeScale > 0 ) {
                this.ui.pausePanel.openWindow();
            }

		}
	}

    public void HandleAppRestartAfterReturnFromBackground()
    {
        this.HandleAppRestartAfterReturnFromBackground_required = true;
    }

    private IEnumerator<float> _HandleAppRestartAfterReturnFromBackground()
    {
        Log.Message( "Gameplay UI::Handling Event::Returning From Background::Restart Requested" );

        if ( AudioManager.Instance == null )
        {
            DontDestroyOnLoad( Instantiate( this.audioManager ) );
        }

        if ( AudioManager.Instance != null )
        {
            AudioManager.Instance.changePaused( 0 );
        }

        GameplayUI.lockGameplay = false;
        GameplayUI.lockInterface = false;
        Time.timeScale = 1;

        LeanTween.cancelAll();
        SceneManager.LoadScene( StringHelper.gameplay );

        yield return 0f;
    }


	public void reset() {
        Singleton<Player>.Instance.reset(true);
        Singleton<CameraManager>.Instance.reset();
		Singleton<GameManager>.Instance.reset();
		Singleton<ParticleManager>.Instance.clear();
	}

    private void revive() {
        LogFlurryOld.rv_completed_revive();

        SausuageRun.Utilities.LogDNA.rvRevive( SausuageRun.Utilities.RVType.Watched );
		Timing.RunCoroutine(_revive(), this.guid);
	}

	public void debugGodMode() {
        if(Singleton<Player>.Instance.isAlive && Singleton<Player>.Instance.isActive && !GameplayUI.lockInterface) {
			Singleton<Player>.Instance.toggleGodMode();
		}
	}

	public void debugAddCoins() {
        if(Singleton<Player>.Instance.isAlive && Singleton<Player>.Instance.isActive && !GameplayUI.lockInterface) {
			Singleton<Player>.Instance.debugAddCoins(10);
		}
	}

    public void debugAddScore() {
		if (Singleton<Player>.Instance.isAlive && Singleton<Player>.Instance.isActive && !GameplayUI.lockInterface) {
			Singleton<Player>.Instance.debugAddScore(10);
		}
	}

    public void debugLockAll() {
		ItemManager.lockAllSkins();
		ItemManager.lockGameModes();
	}

    public void debugUnlockAll() {
		ItemManager.unlockGameModes();
		ItemManager.unlockAllSkins();
	}

	public void debugResetPlayerPrefs() {
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene( StringHelper.gameplay );
	}

	public void debugResetTrial() {
		ItemManager.trialCooldown = 200;
	}

	public void play() {
        this.AllowPopup = false;

		if(GameplayUI.lockInterface || !IntroFinished) {
			return;
		}

        if( AudioManager.Instance != null ) {
            AudioManager.Instance.changeLoop( 2 );
        }

		Player.Instance.loadParticles();

		if (firstGame == true) {
			firstGame = false;
			if (rateUsSessionCount < 2) {
				rateUsSessionCount++;
				if (rateUsSessionCount == 2) {
					rateUsCount = 1;
				}
			}
		}

        if (isTutorialEnabled) {
            SausuageRun.Utilities.LogDNA.missionStarted(SausuageRun.Utilities.MissionType.Tutorial, SausuageRun.Utilities.MissionStart.New);
            Assets.Project.Scripts.Utils.GameStatistics.UpdateDailyRunCount();
            openTutorial( 0 );
            return;
        }

        Timing.RunCoroutine(this._play(), this.guid);
	}

	public void playAgain() {

		if(GameplayUI.lockInterface) {
			return;
		}

		AudioManager.Instance.UpdateSoundVolume( false );
        AudioManager.Instance.changeLoop(1);
		Timing.RunCoroutine(_playAgain(), this.guid);
	}

	public void pause() {
		if(Singleton<Player>.Instance.isAlive && Singleton<Player>.Instance.isActive && !GameplayUI.lockInterface && !this.hud.InterstitialTap.activeSelf && Time.timeScale > 0) {
            this.ui.pausePanel.openWindow();
		}
	}

    public void showMoreApps() {
		bool psdk_show = PSDKManager.Instance.showMoreApps();

		if(!psdk_show) {
			this.ui.warningDialog.show(GameTextData.Instance.rvError.GetCurrent());
		}
	}

    public void rewardCoins()
    {
        if(GameplayUI.lockInterface)
        {
            return;
        }

        this.RewardedVideoType = RewardedVideoType.Coins;

        bool psdk_show = PSDKManager.Instance.showRewardVideo();

        if(psdk_show)
        {
        	PSDKManager.Instance.hideBanners();

            LogFlurryOld.rv_coins();
            LogFlurry.RV_main_screen_get_coins_click();

            SausuageRun.Utilities.LogDNA.rvCoinsGameOver( SausuageRun.Utilities.RVType.Clicked );

            Player.Instance.usedRewardCoins = true;
            LeanTween.scale(this.gameOver.rewardVideoButton, Vector3.zero, 0.3f).setEaseOutQuad();

            GameplayUI.lockInterface = true;

            this.ui.loadingIndicator.SetLoggedActive(true);
        }
        else
        {
            this.ui.warningDialog.show(GameTextData.Instance.rvError.GetCurrent());
        }
    }

    public void share() {
        LogFlurry.Social_share_click();

        SausuageRun.Utilities.LogDNA.socialShare();

#pragma warning disable 0612
        Timing.RunCoroutine( _shareAndroid(
            "Just scored " + Mathf.RoundToInt( Player.Instance.score ) + " in #Cute Sosis Run! Think you can beat it? https://play.google.com/store/apps/details?id=com.example.cute.sosis.run" ), this.guid );
#pragma warning restore 0612
    }

    public void rewardVideoRevive() {
        this.RewardedVideoType = RewardedVideoType.Revive;

        bool psdk_show = PSDKManager.Instance.showRewardVideo();

        if(psdk_show) {
			PSDKManager.Instance.hideBanners();
            LogFlurryOld.rv_revive();
			Timing.KillCoroutines(this.guid);
			lockInterface = true;

            this.ui.loadingIndicator.SetLoggedActive(true);
		}
		else {
			this.ui.warningDialog.show(GameTextData.Instance.rvError.GetCurrent());
		}
	}

	public void rvFreeCoins() {
        if (GameplayUI.lockInterface) {
			return;
		}

        this.RewardedVideoType = RewardedVideoType.Coins;

        bool psdk_show = PSDKManager.Instance.showRewardVideo();

        if(psdk_show) {
            PSDKManager.Instance.hideBanners();

            LogFlurryOld.rv();
            this.ui.coinShop.rvFreeCoins.interactable = false;
			this.freeCoinsShop = false;
            GameplayUI.lockInterface = true;

            this.ui.loadingIndicator.SetLoggedActive(true);
		}
		else {
			this.ui.warningDialog.show(GameTextData.Instance.rvError.GetCurrent());
		}

	}

	public void openSettings() {
		if(GameplayUI.lockInterface) {
			return;
		}

        if( this.ui.settings != null && !this.ui.settings.gameObject.activeInHierarchy ) {
            this.ui.settings.openWindow();
		}
	}

	public void freeTrial() {
		if(!GameplayUI.lockInterface) {
			Timing.RunCoroutine(this._closeTrial(), this.guid);
		}
	}

	public void closeFreeTrial() {
		if(GameplayUI.lockInterface) {
			return;
		}

		ItemManager.lastTrialSkin = ItemManager.trialSkin;
		ItemManager.trialSkin = SkinType.None;
		ItemManager.trialCooldown = 0;
		ItemManager.currentSkin = ItemManager.lastSkin;
		Player.Instance.reload();

		Timing.RunCoroutine(this._closeTrial(), this.guid);
	}

    public void openLeaderboards() {
        if (Social.localUser.authenticated) {
            Social.ShowLeaderboardUI();
        }
        else {

            this.ui.warningDialog.show(GameTextData.Instance.androidSocialLeaderboardError.GetCurrent());
        }
    }

    public void openAchievements() {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            this.ui.warningDialog.show(GameTextData.Instance.androidSocialAchievementsError.GetCurrent());
        }
    }

	public void openCoinShop() {
		if(this.ui.coinShop.window == null || this.ui.coinShop.window.gameObject.activeInHierarchy) {
			return;
		}

        this.ui.coinShop.window.openWindow();
	}

	private CoroutineHandle _countdown_handler;
	public void playCountdown(float delay) {
		this._countdown_handler = Timing.RunCoroutine(this._countdown(delay), Segment.SlowUpdate, this.guid);
	}

	public void showCoinAnimation() {
		if(this.hud.coinsAnimator != null) {
			this.hud.coinsAnimator.SetTrigger(StringHelper.play);
		}
	}

	public void showGameOver() {
		Timing.RunCoroutine(this._openGameOver(), this.guid);
	}

	public void showShopDialog(SausageType item) {
        if(this.ui.shopDialog != null && !this.ui.shopDialog.gameObject.activeInHierarchy) {
            this.ui.shopDialog.openWindow();
            this.ui.shopDialog.setItem(item);
		}
	}

    public void showShopDialog(SkinType item) {
        if(this.ui.shopDialog != null && !this.ui.shopDialog.gameObject.activeInHierarchy) {
            this.ui.shopDialog.openWindow();
            this.ui.shopDialog.setItem(item);
        }
    }

    public void showPowerUpText(ItemType type) {
        if (type == ItemType.Bun) {
            this.shieldAnimator.gameObject.SetActiveCustom(true);
        } else if (type != ItemType.Coin && type != ItemType.CoinSpecial && type != ItemType.None) {
            Text text = this.feedbackText.GetComponent<TextDisplayPack>().GetCurrent();
            text.text = string.Empty;

            switch (type) {
                case ItemType.Bun:
                    text.text = GameTextData.Instance.bunPowerUp.GetCurrent();
                    break;
                case ItemType.Fridge:
                    text.text = GameTextData.Instance.fridgePowerUp.GetCurrent();
                    break;
                case ItemType.Enlarge:
                    text.text = GameTextData.Instance.enlargePowerUp.GetCurrent();
                    break;
                case ItemType.Shrink:
                    text.text = GameTextData.Instance.shrinkPowerUp.GetCurrent();
                    break;
			}

            this.feedbackAnimator.gameObject.SetActiveCustom(true);

            // show the power up timer bar
            if(type != ItemType.Bun) {
                this.powerUpTimerBar.SetActiveCustom(true);
                this.powerUpTimerBarFill.sizeDelta = new Vector2(360, 65);
            }

        }


	}

	public void hidePowerUpText() {
        if(this.feedbackAnimator != null) {
            this.feedbackAnimator.SetTrigger( StringHelper.close );
        }

        this.powerUpTimerBar.SetActiveCustom(false);
	}

    public void updatePowerUpTimer(float totalTimer, float currentTimer) {
        float barSize = 360 * currentTimer / totalTimer;
        this.powerUpTimerBarFill.sizeDelta = new Vector2(barSize, 65);
    }

	public void getMultipleCoins(int coins) {
		Timing.RunCoroutine(_getMultipleCoinsAnimations(coins), this.guid);
	}

    public void openTutorial(float delay) {
        Timing.RunCoroutine(this._tutorial(delay), this.guid);
    }

    public void openStep02() {
        Timing.RunCoroutine(this._tutorialStep02(), this.guid);
    }

    public void closeStep02() {
        Timing.RunCoroutine(this._closeStep02(), this.guid);
    }

    public void closeTutorial() {
        Timing.RunCoroutine(this._closeTutorial(), this.guid);
    }

    public void offerTrial() {
        Timing.RunCoroutine(this._offerTrial(), this.guid);
    }

    private IEnumerator<float> _countdown(float delay) {
        Singleton<Player>.Instance.lockMovement = true;
        GameplayUI.lockInterface = true;

        this.hud.countdown.gameObject.SetActiveCustom(true);

        string[] steps = { "3", "2", "1" };
        for (int i = 0; i < steps.Length; i++) {
            this.hud.countdown.transform.localScale = Vector3.zero;
            this.hud.countdown.text = steps[i];
            LeanTween.scale(this.hud.countdown.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic).setIgnoreTimeScale(true);

            if (i == 0) {
                yield return MovementEffects.Timing.WaitForSeconds(delay);
            }

            yield return MovementEffects.Timing.WaitForSeconds(0.5f);
        }

        this.hud.countdown.gameObject.SetActiveCustom(false);

        GameplayUI.lockInterface = false;
        GameplayUI.lockGameplay = false;
        Singleton<Player>.Instance.lockMovement = false;
        Time.timeScale = 1;

        this.TouchBlock.SetLoggedActive(false);
    }

	public static int introCounter = 0;
	private IEnumerator _intro() {

        int introIndex = ++GameplayUI.introCounter;

		GameplayUI.lockGameplay = true;
		GameplayUI.lockInterface = true;

        Assets.Project.Scripts.Utils.GameStatistics.UpdateDaysInARow();

		Singleton<CameraManager>.Instance.mainCamera.transform.localPosition = new Vector3(-4.7f, 4.3f, -10);
		Singleton<CameraManager>.Instance.offset = 5.4f;
		this.setOrthoSize(7.2f);

        Singleton<Player>.Instance.reload();

		this.mainMenu.playButton.SetActiveCustom(true);
		this.mainMenu.logo.SetActiveCustom(true);

		this.mainMenu.logo.transform.localScale = Vector3.one;

		this.hud.countdown.text = string.Empty;

		this.hud.pauseButton.gameObject.SetActiveCustom(false);
		this.hud.pauseButton.anchoredPosition = new Vector2(-100, -100);

		this.hud.scoreFrame.gameObject.SetActiveCustom(false);
        this.hud.scoreFrame.anchoredPosition = new Vector2(0, 380);
        this.hud.scoreFrame.localScale = Vector3.one;

        this.hud.bestScoreStar.SetActiveCustom(false);
        this.hud.bestScoreLabel.SetActiveCustom(false);

		this.hud.coinsButton.gameObject.SetActiveCustom(true);
		this.hud.coinsButton.interactable = true;
		this.hud.coinsText.text = string.Format(StringHelper.simple, Player.coins);

        if(Singleton<PSDKManager>.Instance.isPsdkReady) {
		    LogFlurryOld.shop_impression();
        }
        else {
            shopImressionLogRequired = true;
        }

        if(Singleton<PSDKManager>.Instance.IsAppLifeCycleFirstRun())
        {
            Singleton<PSDKManager>.Instance.psdkReadyAfterFirstRun();
        }
        else
        {
            Singleton<PSDKManager>.Instance.psdkReady();
        }

        // setting the pivot for the PausePanel animator to work, and unity gui to sit centered bottom on canvas, for ipad
		this.ui.Canvas.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        this.ui.Canvas.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        this.ui.Canvas.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        this.ui.Canvas.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120f);

        this.ui.pausePanel.gameObject.SetActiveCustom(false);
		this.ui.settings.gameObject.SetActiveCustom(false);
		this.ui.coinShop.window.gameObject.SetActiveCustom(false);
		this.ui.shopDialog.gameObject.SetActiveCustom(false);

		this.gameOver.rewardVideoButton.SetActiveCustom(false);
		this.gameOver.playAgainButton.SetActiveCustom(false);
		this.gameOver.shareBestButton.SetActiveCustom(false);
		this.gameOver.shareButton.SetActiveCustom(false);

        Assets.Project.Scripts.Utils.UpdateSkinShopButton.Perform();
        SausageRun.Utilities.UpdateSausageShopButton.Perform();

		this.GetComponentInChildren<SkinShop>().Initialize();
        this.GetComponentInChildren<SausageShop>().Initialize();

		Singleton<Player>.Instance.resetColor();

        // to make sure intro music does not start playing right away when user starts a new game, wait for at least psdk to get initialized
        if(!Singleton<PSDKManager>.Instance.initialized) {
		    yield return new WaitForSeconds(2f);
        }

		yield return new WaitForSeconds(0.2f);
        while( Singleton<PSDKManager>.Instance.interstitialShowing ) {
		    yield return 0;
        }

		PSDKManager.Instance.showBanners();

        AudioManager.Instance.UpdateMusicVolume( true );

        #if UNITY_ANDROID
        GooglePlayGames.Native.NativeClient.RegisterSignOutCallback(OnGoogleSignOut);
        #endif

        if (loginLeaderboards) {
            authenticateUser();
        }

		AudioManager.Instance.StartMusic();

        AssemblyCSharp.SwitchButtonState.ActivateOfferButtons( this );

        SausageRun.Managers.TimedOfferManager.Instance.ResetOfferShownInSession();

        // At game start, if there has already been an app session, show popup
        if (SausageRun.Managers.TimedOfferManager.Instance.CheckPopupShownAtLeastOnce()) {

            SausageRun.Managers.TimedOfferManager.Instance.AttemptPopupFromTime();

            while ( SausageRun.Managers.TimedOfferManager.Instance.Popup.Visible ) {
                yield return 0;
            }
        }

        // if there is an achievement popup, then wait until false
        while (this.hud.AchievementsPopup.Visible) {
            yield return 0;
        }

        this.AchievementPopupTimePassed = 0;
        this.TimedPopupActive = true;

        yield return 0;

		this.IntroFinished = true;
		this.initialized = true;
		GameplayUI.lockInterface = false;
        AllowPopup = true;
        this.ui.coinShop.window.UsedRV = false;

        Assets.Project.Scripts.Utils.RunData.Reset();

        SausuageRun.Utilities.LogDNA.mainScreen();
	}

	IEnumerator<float> _play() {
		SetState(GameState.InGame);

        Raise(PlayStarting);

        Assets.Project.Scripts.Utils.RunCounter.OnRunStarted();
        Assets.Project.Scripts.Utils.GameStatistics.UpdateDaysInARow();
        Assets.Project.Scripts.Utils.GameStatistics.SetPlayedSausageType(Player.Instance.playerType);
        Assets.Project.Scripts.Utils.GameStatistics.ResetObstaclesPassedInRun();
        Assets.Project.Scripts.Utils.GameStatistics.ResetRanThroughInRow();
        Assets.Project.Scripts.Utils.GameStatistics.ResetItemsPickedUpInRun();
        Assets.Project.Scripts.Utils.GameStatistics.IncrementSausagePlayCount(Player.Instance.CurrentPlayerType);
        Assets.Project.Scripts.Utils.GameStatistics.UpdateDailyRunCount();

        AllowPopup = false;
		GameplayUI.lockInterface = true;
		GameplayUI.lockGameplay = true;

        #pragma warning disable 0612
        MoveUI.ShowScore(this);
        #pragma warning restore 0612

        Assets.Project.Scripts.Utils.AttemptContinueOption.ReviveShown = false;
		AudioManager.Instance.UpdateSoundVolume( false );

        if(!this.OfferedTrial) {

            while( PSDKManager.Instance.interstitialShowing ) {
                yield return 0f;
            }

            this.reset();
            CoroutineHandle replacing_next = Timing.RunCoroutine( this.UseNext(), this.guid );
            yield return Timing.WaitUntilDone( replacing_next );

            Singleton<Player>.Instance.reset(true);
            MoveUI.HideForPlay(this);

			yield return MovementEffects.Timing.WaitForSeconds(0.3f);
        }

        if( this.PreviousState == GameState.MainMenu ) {
            LeanTween.moveLocal(Singleton<CameraManager>.Instance.mainCamera.gameObject, new Vector3(0, 4.3f, -10), 0.6f).setEaseOutQuad();
		}

        this.OfferedTrial = false;

        this.hud.coinsButton.interactable = false;

        Singleton<CameraManager>.Instance.offset = 0;

        #pragma warning disable 0612
        PiggyBankManager.ShowIndicator();
        #pragma warning restore 0612

		this.hud.pauseButton.gameObject.SetActiveCustom(true);
		LeanTween.move(this.hud.pauseButton, new Vector3(100f, -100f, 0f), 0.6f).setEaseOutQuad();

		Singleton<Player>.Instance.resetColor();

        while (this.hud.InterstitialTap.activeSelf) {
            yield return 0f;
        }

		AudioManager.Instance.UpdateSoundVolume( true );
        Singleton<Player>.Instance.lockMovement = false;

		GameplayUI.lockInterface = false;
		GameplayUI.lockGameplay = false;

        if(!Assets.Project.Scripts.Utils.RunData.ReviveUsed) {
            Assets.Project.Scripts.Utils.LogFlurry.start_run();
        }

        SausuageRun.Utilities.LogDNA.missionStarted(SausuageRun.Utilities.MissionType.Regular, Assets.Project.Scripts.Utils.RunData.ReviveUsed ? SausuageRun.Utilities.MissionStart.ReplayWithRevive : SausuageRun.Utilities.MissionStart.ReplayWithoutRevive);
        Assets.Project.Scripts.Utils.LogFlurry.start_run_attempt();
	}

	IEnumerator<float> _tutorial(float delay) {
        Assets.Project.Scripts.Utils.LogFlurry.tutorial_tap_and_hold(Assets.Project.Scripts.Utils.TutorialStepState.Start);
		SetState(GameState.InGame);

        Raise(PlayStarting);

        this.AllowPopup = false;
		GameplayUI.lockInterface = true;
		GameplayUI.lockGameplay = true;

        if (delay > 0) {
            yield return MovementEffects.Timing.WaitForSeconds(delay);
            Player.Instance.gameObject.SetActiveCustom(false);
            yield return 0;
        }

        this.ui.tutorial.parent.SetActiveCustom(true);
        this.setTutorialFade(0);
        this.setTutorialStep01(0);
        this.setTutorialStep02(0);

		this.reset();

		Player.Instance.lockMovement = true;
		this.hud.coinsButton.interactable = false;

        LeanTween.moveLocal(Singleton<CameraManager>.Instance.mainCamera.gameObject, new Vector3(0, 4.3f, -10), 0.3f).setEaseOutQuad();

		Singleton<CameraManager>.Instance.offset = 0;

        LeanTween.value(Singleton<CameraManager>.Instance.mainCamera.gameObject, this.setOrthoSize, 7.2f, 12, 0.3f).setEaseOutQuad();

        #pragma warning disable 0612
        MoveUI.HideForPlay(this);
        #pragma warning restore 0612

        FreeCoinsDisplay.Instance.Hide();
        FreeCoinsDisplay.Instance.HideShopIcon();

		yield return MovementEffects.Timing.WaitForSeconds(0.2f);

        LeanTween.value(this.gameObject, this.setTutorialFade, 0, 1, 0.3f);
        LeanTween.value(this.gameObject, this.setTutorialStep01, 0, 1, 0.3f);

		yield return MovementEffects.Timing.WaitForSeconds(0.4f);

		Player.Instance.resetColor();

		GameplayUI.lockInterface = false;
		GameplayUI.lockGameplay = false;
	}

	private IEnumerator<float> _tutorialStep02() {
        SausuageRun.Utilities.LogDNA.tutorialStepCompleted(1, "Start Running");

        LeanTween.value(this.gameObject, this.setTutorialStep01, 1, 0, 0.3f);

		yield return MovementEffects.Timing.WaitForSeconds(0.6f);

        LeanTween.value(this.gameObject, this.setTutorialStep02, 0, 1, 0.3f);
	}

	private IEnumerator<float> _closeStep02() {
        SausuageRun.Utilities.LogDNA.tutorialStepCompleted(2, "Slow Down");

        LeanTween.value(this.gameObject, this.setTutorialFade, 1, 0, 0.3f);
        LeanTween.value(this.gameObject, this.setTutorialStep02, 1, 0, 0.3f);

        yield return MovementEffects.Timing.WaitForSeconds(0.4f);

        this.ui.tutorial.parent.SetActiveCustom(false);
	}

	private IEnumerator<float> _closeTutorial() {
        SausuageRun.Utilities.LogDNA.tutorialStepCompleted(3, "Pass Obstacle");
        Assets.Project.Scripts.Utils.LogFlurry.tutorial_pass_first_obsticle(Assets.Project.Scripts.Utils.TutorialStepState.Complete);

        Assets.Project.Scripts.Utils.RunCounter.OnRunStarted();

        SausuageRun.Utilities.LogDNA.missionStarted(SausuageRun.Utilities.MissionType.Regular, SausuageRun.Utilities.MissionStart.New);

        this.hud.coinsButton.interactable = false;

        FreeCoinsDisplay.Instance.ShowShopIcon();

        this.hud.pauseButton.gameObject.SetActiveCustom(true);
		LeanTween.move(this.hud.pauseButton, new Vector3(100f, -100f, 0f), 0.3f).setEaseOutQuad();

		this.hud.scoreFrame.gameObject.SetActiveCustom(true);
		LeanTween.move(this.hud.scoreFrame, Vector3.zero, 0.3f).setEaseOutBack();

        yield return MovementEffects.Timing.WaitForSeconds(0.4f);
	}

	private IEnumerator<float> _playAgain() {

        if( lockInterface ) {
            yield break;
        }

		this.AllowPopup = false;
		GameplayUI.lockGameplay = true;
		GameplayUI.lockInterface = true;

        this.hidePowerUpText();
		this.ui.continueUI.CancelRevive();

        #pragma warning disable 0612
		MoveUI.HideForPlay(this);
        #pragma warning restore 0612

		yield return MovementEffects.Timing.WaitForSeconds(0.3f);

		LeanTween.value(this.gameObject, this.setTutorialFade, 1, 0, 0.3f);

        Player.Instance.gameObject.SetActiveCustom(false);

        yield return 0f;

        LogFlurryOld.shop_impression();

        this.hud.coinsButton.interactable = true;

		this.hud.scoreText.text = string.Format(StringHelper.simple, 0);

		Player.Instance.resetColor();

        yield return MovementEffects.Timing.WaitForSeconds(0.2f);

        if(SausageRun.Utilities.ShowOfferTrial.Perform(this)) {
            yield break;
        }

        GameplayUI.lockInterface = false;
		this.SetState(SausageRun.Data.GameState.Replay);

        Assets.Project.Scripts.Utils.RunData.Reset();

        if( Assets.Project.Scripts.Utils.AttemptContinueOption.ReviveShown ) {
            CoroutineHandle fail = Timing.RunCoroutine(this.DisplayFail(true), this.guid);
            yield return Timing.WaitUntilDone( fail );
        }

        CoroutineHandle retry = Timing.RunCoroutine(this.DisplayRetry(), this.guid);
        yield return Timing.WaitUntilDone( retry );

        Timing.RunCoroutine(this._play(), this.guid);
	}

    private IEnumerator<float> DisplayFail(bool activate_tap) {

        bool fail_showing = Singleton<PSDKManager>.Instance.showFail();

        if(fail_showing) {

            if(activate_tap) {
                this.ActivateInterstitialTap();
            }

            yield return 0f;
            while(Singleton<PSDKManager>.Instance.interstitialShowing) {
                yield return 0f;
            }
        }
    }

    private IEnumerator<float> DisplayRetry() {

        bool retry_showing = PSDKManager.Instance.showReplay();

        if(retry_showing) {
            this.ActivateInterstitialTap();
            yield return 0f;
            while(Singleton<PSDKManager>.Instance.interstitialShowing) {
                yield return 0f;
            }
        }

    }


	private IEnumerator<float> _revive() {
		SetState(GameState.InGame);

        Raise(PlayStarting);

        Assets.Project.Scripts.Utils.RunData.ReviveUsed = true;
        Assets.Project.Scripts.Utils.GameStatistics.IncrementTotalRevivals();
        this.AllowPopup = false;
		GameplayUI.lockInterface = true;
		GameplayUI.lockGameplay = true;
        this.hud.coinsButton.interactable = false;

		Singleton<ParticleManager>.Instance.clear();

		Singleton<Player>.Instance.gameObject.SetActiveCustom(false);

        yield return 0;

		Singleton<Player>.Instance.revive();
		Singleton<GameManager>.Instance.revive();

		if (this.hud.bestScoreStar.activeInHierarchy) {
			LeanTween.value(this.ui.fade.gameObject, this.setFadeAlpha, 1, 0, 0.3f).setEaseOutQuad();
			setTrigger(this.hud.scoreAnimator, StringHelper.reset);
		}

        this.hud.pauseButton.gameObject.SetActiveCustom(true);
        LeanTween.move(this.hud.pauseButton, new Vector3(100f, -100f, 0f), 0.3f).setEaseOutQuad();

        #pragma warning disable 0612
        MoveUI.HideForPlay(this);
        #pragma warning restore 0612

		yield return MovementEffects.Timing.WaitForSeconds(0.3f);

        this.mainMenu.SkinShopButton.SetActiveCustom(false);
		this.mainMenu.SausageShopButton.SetActiveCustom(false);

		this.gameOver.rewardVideoButton.SetActiveCustom(false);
		this.gameOver.playAgainButton.SetActiveCustom(false);
		this.gameOver.shareButton.SetActiveCustom(false);
        this.gameOver.shareBestButton.SetActiveCustom(false);
        this.gameOver.achievementButton.SetActiveCustom(false);
        this.hud.bestScoreStar.SetActiveCustom(false);
        this.hud.bestScoreLabel.SetActiveCustom(false);
        this.hud.MenuButton.SetActiveCustom(false);
        this.ui.fade.gameObject.SetActiveCustom(false);

		Singleton<Player>.Instance.resetColor();

		playCountdown(0);
	}

    private IEnumerator<float> _openGameOver() {
        Assets.Project.Scripts.Utils.RunCounter.OnRunEnded();

        this.SetState(GameState.GameOver);

        Raise(GameOverStarting);

        Assets.Project.Scripts.Utils.GameStatistics.SetLastScore(Mathf.RoundToInt(Singleton<Player>.Instance.score));

        SausuageRun.Utilities.LogDNA.mainScreen();

		GameplayUI.lockInterface = true;
		GameplayUI.lockGameplay = true;

        this.ui.coinShop.window.UsedRV = false;
        bool revive_should_show = Assets.Project.Scripts.Utils.AttemptContinueOption.CheckShouldShow();
        SausuageRun.Utilities.LogDNA.missionFailed(
            Assets.Project.Scripts.Utils.RunData.Killer,
            revive_should_show ? SausuageRun.Utilities.MissionFail.DeadCanContinue : SausuageRun.Utilities.MissionFail.DeadCanNotContinue);

        // time for animations to play out before operating UI
        yield return MovementEffects.Timing.WaitForSeconds(1f);

        SausageRun.Managers.TimedOfferManager.Instance.Popup.Visible = false;

        // if a popup didn't just show, check
        if (!SausageRun.Managers.TimedOfferManager.Instance.CheckPopupShownAtLeastOnce()) {
            SausageRun.Managers.TimedOfferManager.Instance.AttemptPopupFromTime();
        }

        while ( SausageRun.Managers.TimedOfferManager.Instance.Popup.Visible ) {
            yield return 0;
        }

        if (SausageRun.Utilities.CanPopupPiggyBank.Perform()) {
            PiggyBankManager piggybank = PiggyBankManager.Instance;
            if (piggybank.Popup != null) {
                SausuageRun.Utilities.LogDNA.piggyBankPopupEnteredFromTimed();
                piggybank.Popup.Show();

                while (piggybank.Popup.gameObject.activeSelf) {
                    yield return 0f;
                }
            }
        }

        if(!revive_should_show) {
            CoroutineHandle fail = Timing.RunCoroutine(this.DisplayFail(false), this.guid);
            yield return Timing.WaitUntilDone( fail );
        }

        this.hidePowerUpText();

        LogFlurry.end_run_attempt();
        LogFlurryOld.shop_impression();

        CoroutineHandle unlock_showing = Timing.RunCoroutine(ShowUnlockedSkins.Perform(this));
        yield return MovementEffects.Timing.WaitUntilDone(unlock_showing);

        if(!ShowUnlockedSkins.HadPopups) {
            ShowTrialEndPopup.Perform(this);
        }

        while( this.ui.trialOverDialog.gameObject.activeSelf ) {
            yield return 0;
        }

        ShowDeathRateUs.Perform(this);

        GameplayUI.lockInterface = true;

        #pragma warning disable 0612
        PiggyBankManager.HideIndicator();
        #pragma warning restore 0612

		LeanTween.move(this.hud.pauseButton, new Vector3(-100f, -100f, 0f), 0.3f).setEaseOutQuad();
        this.hud.pauseButton.gameObject.SetActiveCustom(false);

		yield return MovementEffects.Timing.WaitForSeconds(0.2f);

		if (Singleton<Player>.Instance.score > Singleton<Player>.Instance.bestScore) {
			Assets.Project.Scripts.Utils.HandleNewBestScore.Perform(this);
		}

        yield return MovementEffects.Timing.WaitForSeconds(0.2f);
		AchievementManager.UpdateScoreProgress();

		this.freeCoinsShop = true;

        GameplayUI.lockInterface = false;

        if(TimedPopupActive && TimedAchievementReached) {
            this.hud.AchievementsPopup.Show();

            while( this.hud.AchievementsPopup.gameObject.activeSelf ) {
                yield return 0f;
            }
        }

		this.hud.coinsButton.interactable = true;

        this.ui.continueUI.Cancelled = false;
        bool continue_active = Assets.Project.Scripts.Utils.AttemptContinueOption.Perform(this);
        CoroutineHandle continue_process = Timing.RunCoroutine(Assets.Project.Scripts.Utils.HandleContinueActive.Perform(this));

        float play_wait_time = continue_active ? 2f : 0;
        yield return MovementEffects.Timing.WaitForSeconds(play_wait_time);

        this.SetState(SausageRun.Data.GameState.GameOverAfterRevive);
        AssemblyCSharp.SwitchButtonState.ActivateShare( this );
        AssemblyCSharp.SwitchButtonState.ActivateAchievementButton( this );
        AssemblyCSharp.SwitchButtonState.Activate(this.gameOver.playAgainButton);
        AssemblyCSharp.SwitchButtonState.Activate(this.mainMenu.SkinShopButton);
        AssemblyCSharp.SwitchButtonState.Activate(this.mainMenu.SausageShopButton);
        AssemblyCSharp.SwitchButtonState.Activate(this.hud.MenuButton);

        Assets.Project.Scripts.Utils.UpdateSkinShopButton.Perform();
        SausageRun.Utilities.UpdateSausageShopButton.Perform();

        AssemblyCSharp.SwitchButtonState.ActivateOfferButtons( this );

        yield return MovementEffects.Timing.WaitUntilDone(continue_process);

        LogFlurry.end_run((int)Player.Instance.score);

        if(this.ui.continueUI.Cancelled) {
            yield break;
        }

        ShowDeathCoinRV.Perform(this);

        FreeCoinsDisplay.Instance.Show();

        AllowPopup = true;
	}

	private IEnumerator<float> _getMultipleCoinsAnimations(int coins) {
		if(coins > 1) {
			for (int i = 0; i < coins; i++) {
				Player.coins += 1;
				this.showCoinAnimation();
				yield return MovementEffects.Timing.WaitForSeconds(0.15f);
			}
		}

		yield return 0;
	}

	private IEnumerator<float> _offerTrial() {

		GameplayUI.lockInterface = true;
		this.OfferedTrial = true;

        #pragma warning disable 0612
        MoveUI.HideForPlay(this);
        #pragma warning restore 0612

        this.reset();

        SkinType last_skin = ItemManager.currentSkin;

        SkinShop.Instance.ForceEquip( ItemManager.trialSkin );
        Singleton<Player>.Instance.reload();

        ItemManager.lastSkin = last_skin;
        NextSkin = null;
        ItemManager.currentSkin = ItemManager.trialSkin;

		Player.Instance.lockMovement = true;
		Player.Instance.transform.position = new Vector3(9, -2, 0);

		this.mainMenu.trialParticles.SetActiveCustom(true);

		this.hud.scoreFrame.gameObject.SetActiveCustom(false);
		this.ui.fade.gameObject.SetActiveCustom(true);
		this.setFadeAlpha(0);
        LeanTween.value(this.ui.fade.gameObject, this.setFadeAlpha, 0, 1, 0.3f).setEaseOutQuad();

        SwitchButtonState.Activate(this.mainMenu.trialButton);

        this.mainMenu.trialName.SetActiveCustom(true);
        Text trial_skin = this.mainMenu.trialSkin.GetComponent<TextDisplayPack>().GetCurrent();
        trial_skin.text = SausageRun.Data.SkinData.Instance.GetInfo(ItemManager.trialSkin).Name.GetCurrent();

		yield return MovementEffects.Timing.WaitForSeconds(0.3f);

		GameplayUI.lockInterface = false;
	}

	private IEnumerator<float> _closeTrial() {
        GameplayUI.lockInterface = true;

        this.mainMenu.trialParticles.SetActiveCustom(false);
		this.mainMenu.trialName.SetActiveCustom(false);

		LeanTween.value(this.ui.fade.gameObject, this.setFadeAlpha, 1, 0, 0.3f).setEaseOutQuad();

		LeanTween.scale(this.mainMenu.trialButton, Vector3.zero, 0.3f);
		LeanTween.scale(this.mainMenu.closeTrialButton, Vector3.zero, 0.3f);

		yield return MovementEffects.Timing.WaitForSeconds(0.3f);

		this.ui.fade.gameObject.SetActiveCustom(false);
		this.mainMenu.trialButton.SetActiveCustom(false);
		this.mainMenu.closeTrialButton.SetActiveCustom(false);

        this.NextSkin = null;
		GameplayUI.lockInterface = false;
        play();
	}

	public void setOrthoSize(float val) {
		Singleton<CameraManager>.Instance.mainCamera.size = val;
	}

	public void setFadeAlpha(float val) {
		Color color = this.ui.fade.color;
        color.a = val;

		this.ui.fade.color = color;
	}

    public void setTutorialFade(float val) {
		Color color = this.ui.tutorial.fade.color;
        color.a = val;

		this.ui.tutorial.fade.color = color;
	}

    public void setTutorialStep01(float val) {
		this.ui.tutorial.step01.alpha = val;
	}

    public void setTutorialStep02(float val) {
		this.ui.tutorial.step02.alpha = val;
	}

    public void LogIAPShopEnteredFromIAPButton() {
        SausuageRun.Utilities.LogDNA.iapShopEnteredFromButton();
    }

    public void authenticateUser() // start the authentication process if user wants achievements or leaderboards
    {
        if (!Social.localUser.authenticated) {
            Social.localUser.Authenticate(processAuthentication);
        }
    }

    private void processAuthentication(bool success) // find out what happened in the authentication process
    {
        loginLeaderboards = success;
    }


    private void onLicenseValidated(bool result, string message)
    {
        if (!result)
        {
            this.ui.warningDialog.show(message);
        }
    }

    public void logOutUser()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        loginLeaderboards = false;

        this.ui.warningDialog.show(GameTextData.Instance.androidSocialLogOut.GetCurrent());
    }

    public void processBackButton() {

        if (CoinGiftManager.Instance.Animator.gameObject.activeInHierarchy) {
            CoinGiftManager.Instance.Cancel();
        }

        else if(this.ui.warningDialog.gameObject.activeInHierarchy) {
			this.ui.warningDialog.closeWindow();
		}

		else if(this.hud.MainMenuDisplay.activeSelf && !this.ui.settings.gameObject.activeInHierarchy) {
			this.hud.MainMenuDisplay.SetActiveCustom(false);
		}

        else if (this.ui.AchievementUnlocked.gameObject.activeInHierarchy) {
			this.ui.AchievementUnlocked.Hide();
        }

        else if (this.ui.AchievementLocked.gameObject.activeInHierarchy) {
			this.ui.AchievementLocked.Hide();
        }

        else if (SausageRun.Managers.TimedOfferManager.Instance.Popup.Visible) {
            SausageRun.Managers.TimedOfferManager.Instance.Popup.Hide();
        }

        else if(this.hud.AchievementsPopup.gameObject.activeSelf) {
	        this.hud.AchievementsPopup.Hide();
        }

        else if (ui.trialOverDialog.gameObject.activeSelf) {
            ui.trialOverDialog.closeWindow();
        }

        else if(PiggyBankManager.Instance.Popup.gameObject.activeSelf) {
	        PiggyBankManager.Instance.Popup.Hide();
        }

        else if (!lockInterface && initialized) {

            if(ui.settings.tutorialDialog.gameObject.activeInHierarchy) {
                ui.settings.tutorialDialog.closeWindow();
            }

    		else if (ui.settings.gameObject.activeInHierarchy) {
                ui.settings.closeWindow();
    		}

            else if(ui.pausePanel.gameObject.activeInHierarchy) {
                ui.pausePanel.resume();
            }

    		else if (ui.rateUsDialog.gameObject.activeInHierarchy) {
    			ui.rateUsDialog.closeWindow();
    		}

    		else if (ui.warningDialog.gameObject.activeInHierarchy) {
    			ui.warningDialog.closeWindow();
    		}

    		else if (ui.shopDialog.gameObject.activeInHierarchy) {
    			ui.shopDialog.closeWindow();
    		}

    		else if (ui.coinShop.window.gameObject.activeInHierarchy) {
    			ui.coinShop.window.closeWindow();
    		}

            else if(SkinShop.Instance.Showing) {
                SkinShop.Instance.Hide();
            }

            else if(SausageShop.Instance.Showing) {
                SausageShop.Instance.Hide();
            }

    		else if (ui.continueUI.gameObject.activeInHierarchy) {
    			ui.continueUI.closeWindow();
    		}

    		else if (mainMenu.trialButton.activeInHierarchy) {
    			closeFreeTrial();
    		}

            else if( this.ui.trialOverDialog.gameObject.activeInHierarchy ) {
                ui.trialOverDialog.closeWindow();
            }

    		else if (!lockGameplay  && Player.Instance.isAlive && Player.Instance.isActive) {
                if (isTutorialEnabled) {
                    return;
                }

                if( Time.timeScale > 0 ) {
                    pause();
                }

            } else {
				Application.Quit();
			}
		}
	}

    private void HandleRewardedAdNotReady()
    {
        AudioManager.Instance.UpdateAudioPlayback( true );
        PSDKManager.Instance.showBanners();

        this.ui.loadingIndicator.SetLoggedActive(false);
        GameplayUI.lockInterface = false;

        AttemptActivatePlayAgain();
    }

    private void AttemptActivatePlayAgain() {
        if( this.CurrentState != GameState.GameOver ) {
            return;
        }

        if(gameOver.playAgainButton.transform.localScale.x > 0.01f) {
            return;
        }

        SwitchButtonState.Activate( this.hud.MenuButton );
        SwitchButtonState.ActivateShare( this );
        SwitchButtonState.Activate( gameOver.achievementButton );
        SwitchButtonState.Activate( gameOver.playAgainButton );
        SwitchButtonState.Activate( this.mainMenu.SkinShopButton );
        SwitchButtonState.Activate( this.mainMenu.SausageShopButton );

        Assets.Project.Scripts.Utils.UpdateSkinShopButton.Perform();
        SausageRun.Utilities.UpdateSausageShopButton.Perform();

        Assets.Project.Scripts.Utils.ShowDeathCoinRV.Perform(this);
        FreeCoinsDisplay.Instance.Show();
    }

    private void HandleRewardedAdClosed(bool rewarded)
    {
        if( Singleton<PSDKManager>.Instance != null ) {
            Singleton<PSDKManager>.Instance.showBanners();
        }

        if( !rewarded && this.RewardedVideoType != RewardedVideoType.None ) {
            this.ui.coinShop.rvFreeCoins.interactable = true;
        }

        if(rewarded)
        {
            switch(this.RewardedVideoType)
            {
                case RewardedVideoType.Revive:
    			    revive();
                    break;

                case RewardedVideoType.Coins:
                    GiveFreeCoins();
                    break;

                case RewardedVideoType.DoubleGift:
                    CoinGiftManager.Instance.GiveDoubleGift();
                    break;
            }
        }
        else
        {
            switch(this.RewardedVideoType)
            {
                case RewardedVideoType.DoubleGift:
                    CoinGiftManager.Instance.GiveGift();
                    break;

                default:
                    AttemptActivatePlayAgain();
                    break;
            }
        }

        this.ui.loadingIndicator.SetLoggedActive(false);
        GameplayUI.lockInterface = false;
    }

    private void GiveFreeCoins() {
        LogFlurryOld.rv_completed_coins();
        this.ui.coinShop.window.UsedRV = true;
        Player.coins += trialCooldown;
        showCoinAnimation();

        if(this.ui.coinShop.window.gameObject.activeSelf) {
            SausuageRun.Utilities.LogDNA.rvCoinsShop( SausuageRun.Utilities.RVType.Watched );
        } else {
            SausuageRun.Utilities.LogDNA.rvCoinsGameOver( SausuageRun.Utilities.RVType.Watched );
        }
    }

    private IEnumerator<float> _shareAndroid(string text) {
        yield return 0f;
        AndroidJavaClass intentClass = new AndroidJavaClass( "android.content.Intent" );

        AndroidJavaObject intentObject = new AndroidJavaObject( "android.content.Intent" );
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND" ) );
        intentObject.Call<AndroidJavaObject>("setType", "text/plain" );
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>( "EXTRA_SUBJECT" ), "Sausage Run" );
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>( "EXTRA_TEXT" ), text );

        AndroidJavaClass unity = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>( "currentActivity" );

        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>( "createChooser", intentObject, "Share Via" );

        currentActivity.Call( "startActivity", jChooser );
    }

    public void Raise(EventHandler handler) {
        if (handler != null) {
            handler(this, null);
        }
    }

    private void OnGoogleSignOut() {
        loginLeaderboards = false;
    }

    private static bool mIsFirstResume = true;
    private void CheckIfGpgsLoggedOut() {
        if (!mIsFirstResume) {
            StartCoroutine("CheckGpgsLogOut");
        }
        mIsFirstResume = false;
    }

    private IEnumerator CheckGpgsLogOut() {
        // the logout event runs a few seconds later, so check a few times
        int count = 0;
        while (count < 4) {
            if (!Social.localUser.authenticated) {
                loginLeaderboards = false;
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
            ++count;
        }
    }
}
