/*
 * Rotating-knives obstacle that spins its rigidbody while the player is within distanceToActivate
 * of parent and the fridge is off. When the player is out of range, the first frame that finds the
 * fridge active cancels coroutines and tweens and snaps the rotation to zero. freezeActive limits
 * that snap to once until the next enable, which resets it from the current fridge state.
 */
using UnityEngine;
using MovementEffects;
using System.Collections;
using System.Collections.Generic;

public class Spinner : ObstacleBase
{
	public Transform parent;
	public GameObject spinner;
	bool isAnimating;
	public float loopDuration;
	Rigidbody2D rb;

	bool freezeActive;

	protected override void Awake()
	{
		base.Awake();
		rb = spinner.GetComponent<Rigidbody2D>();
	}

	void FixedUpdate()
	{
		if (Vector3.Distance(parent.position, Singleton<Player>.Instance.transform.position) < distanceToActivate) {
			hit();
		}
		else if( !freezeActive && Singleton<Player>.Instance.isFridgeActive ) {
			killCoroutines();
			LeanTween.cancel(spinner.gameObject);
			freezeActive = true;
			rb.rotation = 0f;
		}
	}

	void OnEnable()
	{
		isAnimating = false;
		// Starting freezeActive from the current fridge state means an obstacle enabled during the
		// fridge does not snap again.
		freezeActive = Singleton<Player>.Instance.isFridgeActive;
		killCoroutines();
		LeanTween.cancel(spinner.gameObject);
		if (Singleton<Player>.Instance.isFridgeActive)
			spinner.transform.localRotation = Quaternion.identity;
		else
			spinner.transform.localRotation = Quaternion.Euler(0,0,0);
		// Only RotatingKnives takes its height, range and loop duration from the character
		// settings; other types keep their current values.
		switch (type) {
		case ObstacleType.RotatingKnives:
			transform.localPosition = Vector3.up * (Singleton<Player>.Instance.character.rotatingKnives.height);
			distanceToActivate = Singleton<Player>.Instance.character.rotatingKnives.distanceToActivate;
			loopDuration = Singleton<Player>.Instance.character.rotatingKnives.loopDuration;
			break;
		}
	}

	void OnDisable()
	{
		isAnimating = false;
		killCoroutines();
		LeanTween.cancel(spinner.gameObject);
	}

	void OnDestroy()
	{
		isAnimating = false;
		killCoroutines();
		LeanTween.cancel(spinner.gameObject);
	}

	void hit()
	{
		if( !Singleton<Player>.Instance.isFridgeActive ) {
			// Turns 360/loopDuration degrees per second; inside FixedUpdate, Time.deltaTime is the
			// fixed step, so loopDuration 2 and a 0.02 s step turn the knives 3.6 degrees.
			rb.MoveRotation( rb.rotation + ( 360f / loopDuration ) * Time.deltaTime );
		}
	}

	IEnumerator<float> _hit()
	{
		isAnimating = true;

		LeanTween.rotateLocal(spinner.gameObject, new Vector3(0, 0, 90), loopDuration * 0.25f);       
		yield return Timing.WaitForSeconds(loopDuration * 0.25f);

		LeanTween.rotateLocal(spinner.gameObject, new Vector3(0, 0, 180), loopDuration * 0.25f);
		yield return Timing.WaitForSeconds(loopDuration * 0.25f);

		LeanTween.rotateLocal(spinner.gameObject, new Vector3(0, 0, 270), loopDuration * 0.25f);
		yield return Timing.WaitForSeconds(loopDuration * 0.25f);

		LeanTween.rotateLocal(spinner.gameObject, new Vector3(0, 0, 0), loopDuration * 0.25f);
		yield return Timing.WaitForSeconds(loopDuration * 0.25f);

		isAnimating = false;
	}

}
