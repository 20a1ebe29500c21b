/*
 * Pauses play while the pause window is open and hosts its buttons, including actions shown only
 * in debug builds. Opening freezes time and flags the audio as paused. Closing clears the audio
 * flag but leaves time frozen, so each exit path deals with time itself: resume hands off to the
 * gameplay countdown, while reset and the preference wipe set the time scale directly. Most
 * buttons do nothing while the gameplay interface is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using SausageRun.Runtime;
using SausuageRun.Utilities;

public class PauseUI : BaseWindow
{
	public Text godModeText;
	
	public override void openWindow(float delay)
	{
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.changePaused(1);
		}
		Time.timeScale = 0f;
		// The true argument includes inactive children, so both debug panels are found even when
		// hidden; they are then shown only in debug builds.
		var allRects = GetComponentsInChildren<RectTransform>(true).ToList();
		RectTransform debugTransform = allRects.FirstOrDefault(element => element.name == "Debug");
		RectTransform debug02Transform = allRects.FirstOrDefault(element => element.name == "Debug02");
		debugTransform.gameObject.SetActiveCustom(Debug.isDebugBuild);
		debug02Transform.gameObject.SetActiveCustom(Debug.isDebugBuild);
		base.openWindow(delay);
	}

	public override void closeWindow()
	{
        base.closeWindow();
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.changePaused(0);
		}
	}

    public void resume()
    {
        if(GameplayUI.lockInterface) return;
        
        closeWindow();
        GameplayUI.Instance.playCountdown(1f);
    }

    public void reset()
    {
        if(GameplayUI.lockInterface) return;

        closeWindow();

        // closeWindow does not restore the time scale, so it is set back to 1 here before the new
        // run starts.
        Time.timeScale = 1f;

        LogDNA.missionAbandoned();

        GameplayUI.Instance.playAgain();
    }

    public void settings()
    {
        if(GameplayUI.lockInterface) return;

        GameplayUI.Instance.openSettings();
    }

	public void UpdateObstacleCounter()
	{
		var trampledCounter = GameplayUI.ObstacleCounter;
		// This flips the counter's own active flag, so each call shows it if it is hidden and
		// hides it if it is shown.
		trampledCounter.gameObject.SetActiveCustom(!trampledCounter.gameObject.activeSelf);
	}

	public void debugGodMode()
	{
		Player.Instance.toggleGodMode();
		string buttonText;
		if(Player.Instance.isGodMode)
			buttonText = "God Mode ON";
		else
			buttonText = "God Mode OFF";
		// The label is read after the toggle, so it shows the new state.
		godModeText.GetComponent<TextDisplayPack>().GetCurrent().text = buttonText;
	}

	public void debugAddCoins()
	{
		if(Player.Instance.isAlive && Player.Instance.isActive && !GameplayUI.lockInterface)
		{
			Player.Instance.debugAddCoins(100);
		}
	}

	public void debugAddScore()
	{
		if(Player.Instance.isAlive && Player.Instance.isActive && !GameplayUI.lockInterface)
		{
			Player.Instance.debugAddScore(10f);
		}
	}

	public void debugLockAll()
	{
		ItemManager.lockAllSkins();
		ItemManager.lockGameModes();
	}

	public void debugUnlockAll()
	{
		ItemManager.unlockGameModes();
		ItemManager.unlockAllSkins();
	}

	public void debugResetPlayerPrefs()
	{
		// Clears every saved value, then reloads the gameplay scene so nothing keeps using cached
		// state. As in reset, the window closes and time runs again so the new run is not frozen.
		PlayerPrefs.DeleteAll();
		closeWindow();
		Time.timeScale = 1f;
		SceneManager.LoadScene(StringHelper.gameplay);
	}

	public void debugResetTrial()
	{
		ItemManager.trialCooldown = 200;
	}
}
