/*
 * Settings window. Opening switches the music loop to 3, shows the Google Play button instead of
 * restore, copies the saved sound, music and vibration flags into the toggles, and pops the close
 * button in. Each toggle handler writes its static flag back, and the sound and music handlers
 * also apply the value to the audio manager. Closing picks loop 1 or 2 depending on whether
 * gameplay is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : BaseWindow
{
	public Button closeButton;

	public Button tutorialButton;

	public Button restoreButton;

	public Button googlePlayButton;

	public Text googlePlayButtonText;
	
	public Toggle sfxToggle;

	public Toggle musicToggle;

	public Toggle vibrateToggle;

	public BaseWindow tutorialDialog;

    public override void openWindow(float delay)
    {
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.changeLoop(3);
		}
		restoreButton.gameObject.SetActiveCustom(false);
        googlePlayButton.gameObject.SetActiveCustom(true);
        base.openWindow(delay);

        sfxToggle.isOn = AudioManager.isSoundEnabled;
        musicToggle.isOn = AudioManager.isMusicEnabled;
		vibrateToggle.isOn = GameplayUI.isVibrateEnabled;

        closeButton.transform.localScale = Vector3.zero;
        // The scale-in ignores the time scale, so it still plays while time is frozen; it lasts
        // 0.25 s and starts after a 0.3 s delay.
        LeanTween.scale(closeButton.gameObject, Vector3.one, 0.25f).setFrom(Vector3.zero).setDelay(0.3f).setEaseInOutElastic().setIgnoreTimeScale(true);
    }

    public override void closeWindow() 
    {
        base.closeWindow();
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.changeLoop(GameplayUI.lockGameplay ? 1 : 2);
		}
    }

    public void LateUpdate()
    {
        Text buttonText = googlePlayButtonText;
        // The label is rewritten only while it is visible, and it follows the sign-in state each
        // frame.
        if(!buttonText.gameObject.activeInHierarchy) return;

		bool auth = Social.localUser.authenticated;
        buttonText.text = auth ? "SIGN OUT" : "SIGN IN";
    }

    public void openTutorial()
    {
        tutorialDialog.openWindow();
    }

    public void restorePurchase()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            IAPManager.Instance.restorePurchase();
        }
        else
        {
            GameplayUI.Instance.ui.warningDialog.show(SausageRun.Data.GameTextData.Instance.rvError.GetCurrent());
        }
    }

	public void authGooglePlay()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
			// The same button signs in when signed out and signs out when signed in. Both actions
			// need network; without it, the connection warning is shown.
			if(!Social.localUser.authenticated)
			{
				GameplayUI.Instance.loginLeaderboards = true;
				GameplayUI.Instance.authenticateUser();
			}
			else
			{
				GameplayUI.Instance.logOutUser();
			}
        }
        else
        {
            GameplayUI.Instance.ui.warningDialog.show(SausageRun.Data.GameTextData.Instance.rvError.GetCurrent());
        }
    }

    public void toggleSFX()
    {
        AudioManager.isSoundEnabled = sfxToggle.isOn;
        AudioManager.Instance.UpdateSoundVolume(sfxToggle.isOn);
    }

    public void toggleMusic()
    {
        AudioManager.isMusicEnabled = musicToggle.isOn;
        AudioManager.Instance.ToggleMusic(musicToggle.isOn);
    }

	public void toggleVibrate()
	{
		GameplayUI.isVibrateEnabled = vibrateToggle.isOn;
	}
}
