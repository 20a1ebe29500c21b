/*
 * Shakes a RectTransform's anchored position around a rest point. Each leg lerps from the current
 * position to a random target within amplitude over frequency seconds. After each leg, the leg
 * time is taken off the remaining duration, and when none is left the rest position is restored. A
 * shakeTimer of float.MaxValue means idle.
 */
using UnityEngine;

public class ShakeRectTransform : MonoBehaviour
{
	public bool realTime;
	RectTransform rectTransform;
	Vector2 originalPosition;
	Vector2 currentPosition;
	Vector2 targetPosition;
	float amplitude = 0.1f;
	float frequency = 0.2f;
	float duration = 0;
	float shakeTimer = float.MaxValue;

	float lastTime = 0;

	private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	private void Update()
	{
		// The real-time delta is measured every frame, even when idle, so lastTime stays current
		// for the next shake.
		float dt = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		if (shakeTimer < frequency)
		{
			shakeTimer += realTime ? dt : Time.deltaTime;
			rectTransform.anchoredPosition = Vector2.Lerp(currentPosition, targetPosition, shakeTimer / frequency);
			if (shakeTimer >= frequency)
			{
				// The whole elapsed leg time is subtracted. For example, duration 0.5 and
				// frequency 0.2 give legs ending at 0.3, 0.1 and then -0.1, which restores the
				// rest position.
				duration -= shakeTimer;
				if (duration > 0)
				{
					shakeTimer = 0;
					currentPosition = rectTransform.anchoredPosition;
					targetPosition = originalPosition + (UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(-amplitude, amplitude));
				}
				else
				{
					rectTransform.anchoredPosition = originalPosition;
				}
			}
		}
	}

	public void shake(float amplitude, float frequency, float duration)	{
		// The rest position is captured only when no shake is running, so overlapping calls don't
		// move it. A new call takes effect only if it is longer than the remaining duration.
		if (this.duration <= 0)	{
			originalPosition = rectTransform.anchoredPosition;
		}
		if (this.duration < duration){
			this.duration = duration;
			this.amplitude = amplitude;
			this.frequency = frequency;
			shakeTimer = 0;
			currentPosition = rectTransform.anchoredPosition;
			targetPosition = originalPosition + (UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(-amplitude, amplitude));
		}
	}
}
