/*
 * Serializable group of main menu references. It includes the trial skin controls and the skin and
 * sausage shop buttons with their exclamation markers and animators.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MainMenu
{
	public GameObject logo;

	public GameObject trialParticles;

	public GameObject trialButton;

	public GameObject closeTrialButton;

	public GameObject trialName;

	public Text trialSkin;

	public GameObject playButton;

	public GameObject SkinShopButton;

	public Animator SkinShopButtonAnimator;

	public GameObject SkinShopExclamation;

	public GameObject SausageShopButton;

	public Animator SausageShopButtonAnimator;

	public GameObject SausageShopExclamation;

	/// <summary>
	/// True only while layer 0 of the animator is in a state named "Idle".
	/// </summary>
	public bool IsSkinButtonIdle
	{
		get
		{
			return SkinShopButtonAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle");
		}
	}

	public bool IsSausageButtonIdle
	{
		get
		{
			return SausageShopButtonAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle");
		}
	}
}
