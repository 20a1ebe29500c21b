/*
 * Serializable group of in-game HUD references assigned in the inspector. It covers the countdown,
 * pause, coin and score displays, the best score markers, the main menu display and the
 * achievements popup.
 */
using SausageRun.Popups;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HUD
{
	public Text countdown;

	public RectTransform pauseButton;

	public Button coinsButton;

	public Text coinsText;

	public Animator coinsAnimator;

	public RectTransform scoreFrame;

	public Animator scoreAnimator;

	public Text scoreText;

	public Text doubleScoreText;

	public GameObject bestScore;

	public Text bestScoreText;

	public GameObject bestScoreStar;

	public GameObject bestScoreLabel;

	public static float FreeCoinsY = -248f;

	public GameObject MenuButton;

	public GameObject InterstitialTap;

	/// <summary>
	/// Reads the star's activity in the hierarchy, so this is false when any parent is inactive
	/// too.
	/// </summary>
	public bool BestScoreActive
	{
		get
		{
			return bestScoreStar.activeInHierarchy;
		}
	}

	public GameObject MainMenuDisplay;

	public AchievementsPopup AchievementsPopup;


}
