/*
 * Holds references to the overlay UI, including fade images, tutorial, shops, pause, settings,
 * continue, dialogs, achievement and timed-offer popups, loading indicator and canvas, as public
 * fields for other code to reach, with no logic of its own.
 */
using Assets.Project.Scripts.Utils.UI;
using SausageRun.UI;
using UnityEngine;
using UnityEngine.UI;

public class ForegroundUI : BaseBehavior
{
	public Image fade;
	public Image screenFade;
	public Tutorial tutorial;
	public CoinShop coinShop;
	public FreeCoins freeCoinsPanel;
	public GameObject loadingIndicator;
	public PauseUI pausePanel;
	public SettingsUI settings;
	public ContinueUI continueUI;
	public ShopDialog shopDialog;
	public WarningUI warningDialog;
	public TrialOver trialOverDialog;
	public RateUsUI rateUsDialog;
	public Canvas Canvas;

	public AchievementLockedPopup AchievementLocked;
	public AchievementUnlockedPopup AchievementUnlocked;

	public TimedOfferPopup TimedOfferPopup;
}
