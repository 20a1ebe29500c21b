/*
 * Shows the revive offer. Opening sets a nearly-there message, lowers the background alpha and
 * starts a countdown from WaitTime, which is displayed in whole seconds. The countdown is frozen
 * while the coin shop, main menu, achievements, piggy bank or timed offer popup is open. When it
 * reaches zero the window closes. revive closes the window and requests a reward video;
 * CancelRevive closes it without one.
 */
using SausageRun.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Assets.Project.Scripts.Data;
using Assets.Project.Scripts.Utils;
using SausageRun.Managers;
using SausageRun.Utilities;
using SausuageRun.Utilities;

public class ContinueUI : BaseWindow
{
    public TextDisplayPack MessageDisplay;

	public Text timerText;

	public float WaitTime = 8f;

	private float _timer;

    public bool Cancelled;

    private bool ShouldPause()
    {
        return Singleton<GameplayUI>.Instance.ui.coinShop.window.gameObject.activeSelf ||
               Singleton<GameplayUI>.Instance.hud.MainMenuDisplay.activeSelf ||
               Singleton<GameplayUI>.Instance.hud.AchievementsPopup.gameObject.activeSelf ||
               PiggyBankManager.Instance.Popup.gameObject.activeSelf ||
               TimedOfferManager.Instance.Popup.Visible;
    }

    protected override void Update()
	{
		base.Update();
		if (_timer > 0f)
		{
            // Uses scaled deltaTime, unlike the base close countdown, so the revive timer also
            // stops while the game's time scale is zero.
            if(!ShouldPause()) _timer -= Time.deltaTime;
		    if (_timer <= 0f)
		    {
		        this.closeWindow();
		        return;
		    }
		}
		if (_timer >= 0f)
		{
			// Example: with 7.2 seconds left the label shows 8, because the value is rounded up.
			timerText.text = string.Format(StringHelper.timer, Mathf.Ceil(_timer));
		}
	}

	public override void openWindow(float delay)
	{
        string message = Assets.Project.Scripts.Data.SkinAchievementData.GetNearlyThereMessage();
        this.MessageDisplay.Set(message);

        Cancelled = false;
		RunData.ReviveShown = true;
        targetAlpha = 0.2f;
    	base.openWindow(delay);
	    _timer = WaitTime;
		LogFlurryOld.rv_impression_revive();
	    LogFlurry.RV_revive_impression();
	    LogDNA.rvRevive(RVType.Impression);
	}

    public void CancelRevive()
    {
        this.Cancelled = true;
        if (this.gameObject.activeInHierarchy == false) return;
        this.closeWindow();
    }

	public override void closeWindow()
	{
		// A value of -1 marks the timer as stopped. It also makes revive ignore any further
		// clicks.
		_timer = -1f;
		base.closeWindow();
	}

	public void revive()
	{	
		// Rejects clicks after the countdown has ended or the window has been closed.
		if (_timer <= 0f)
		{
			return;
		}
		_timer = -1f;
		base.closeWindow();
		LogFlurry.RV_revive_click();
        LogDNA.rvRevive(RVType.Clicked);
		Singleton<GameplayUI>.Instance.rewardVideoRevive();
	}
}
