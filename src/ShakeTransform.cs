using UnityEngine;

/// <summary>
/// This is the localPosition counterpart of ShakeRectTransform. Its offsets stay in the x and y
/// plane.
/// </summary>
public class ShakeTransform : MonoBehaviour
{
	float amplitude = 0.1f; // amplitude of shake
	float frequency = 0.2f; // how often to change target position

	public bool realTime;

	Vector3 originalPosition; // original transform position
	Vector3 currentPosition; // current position towards the target
	Vector3 targetPosition; // position the transform is shifting towards

	float duration = 0; // Stores the Shake timer
	float shakeTimer = float.MaxValue; // timer for changing the Target Position

	Vector3 offset;

	void Update()
	{
		if (shakeTimer < frequency)
		{
			// Using unscaled time lets the shake continue while Time.timeScale is 0.
			shakeTimer += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
			transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, shakeTimer / frequency); // progress towards the target point

			if (shakeTimer >= frequency)
			{ // if shake has completed
				// update some timers
				duration -= shakeTimer;

				if (duration > 0)
				{
					shakeTimer = 0;
					currentPosition = transform.localPosition;

					offset = Random.onUnitSphere * Random.Range(-amplitude, amplitude);
					offset.z = 0;

					targetPosition = originalPosition + offset;
				}
				else
				{
					transform.localPosition = originalPosition;
				}
			}
		}
	}

	public void shake(float amplitude, float frequency, float duration)
	{
		// Set the originalPosition to the current position if the shake duration is less than or equal to zero
		if (this.duration <= 0)
		{
			originalPosition = transform.localPosition;
		}
		// if new duration is greater than the old one, update it
		if (this.duration < duration)
		{
			this.duration = duration;
			this.amplitude = amplitude;
			this.frequency = frequency;
			shakeTimer = 0;
			currentPosition = transform.localPosition;
			// Like the later targets, the first target stays in the x and y plane.
			offset = Random.onUnitSphere * Random.Range(-amplitude, amplitude);
			offset.z = 0;
			targetPosition = originalPosition + offset;
		}
	}
	/// <summary>
	/// The rest position is restored only if a shake is in progress. shakeTimer goes back to its
	/// idle value, so Update no longer steps toward the old target.
	/// </summary>
	public void stop() {
		if (duration > 0){
			transform.localPosition = originalPosition;
		}
		duration = 0;
		shakeTimer = float.MaxValue;
	}
}
