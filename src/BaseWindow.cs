/*
 * Animates a popup window in and out using tweens that ignore the game's time scale. Opening
 * activates the object, fades the background up to targetAlpha and scales the frame up from zero
 * with an elastic ease. Closing starts a shrink and a fade and arms a 0.3 second countdown. Update
 * runs that countdown down and then deactivates the object. Subclasses override openWindow and
 * closeWindow and call these base versions.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseWindow : BaseBehavior
{
	public Image background;

	public RectTransform frame;

	protected float elapsedDeactiveTimer;

	/// <summary>
	/// Background opacity reached when opening. A subclass can lower it before calling
	/// base.openWindow, as ContinueUI does.
	/// </summary>
	protected float targetAlpha = 0.9294f;

	protected virtual void Update()
	{
		// The countdown uses unscaled time, so the window is still deactivated when the game's
		// time scale is zero.
		if (elapsedDeactiveTimer > 0f)
		{
			elapsedDeactiveTimer -= Time.unscaledDeltaTime;
			if (elapsedDeactiveTimer <= 0f)
			{
				gameObject.SetActiveCustom(false);
			}
		}
	}

	public void openWindow()
	{
		openWindow(0f);
	}

	public virtual void openWindow(float delay)
	{
		gameObject.SetActiveCustom(true);
		frame.transform.localScale = Vector3.zero;
		// Clearing the timer stops a close that is still pending from deactivating the window that
		// was just reopened.
		elapsedDeactiveTimer = 0f;
		Color color = background.color;
		color.a = 0f;
		background.color = color;
		LeanTween.cancel(frame.gameObject);
		LeanTween.cancel(background.rectTransform);
		LeanTween.alpha(background.rectTransform, targetAlpha, 0.3f).setFrom(0f).setDelay(delay).setIgnoreTimeScale(true);
		LeanTween.scale(frame.gameObject, Vector3.one, 0.3f).setFrom(Vector3.zero).setDelay(delay).setEaseInOutElastic()
			.setIgnoreTimeScale(true);
	}

	public virtual void closeWindow()
	{
		// A positive timer means a close is already running, so repeated calls are ignored until
		// it finishes.
		if (elapsedDeactiveTimer <= 0f)
		{
			elapsedDeactiveTimer = 0.3f;
			LeanTween.cancel(frame.gameObject);
			LeanTween.cancel(background.rectTransform);
			LeanTween.scale(frame.gameObject, Vector3.zero, 0.4f).setFrom(Vector3.one).setEaseInOutCubic()
				.setIgnoreTimeScale(true);
			LeanTween.alpha(background.rectTransform, 0f, 0.3f).setIgnoreTimeScale(true);
		}
	}
}
