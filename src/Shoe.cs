/*
 * Dicer obstacle configured on each enable from the player's character.dicer settings. While the
 * player is within activation distance and the fridge is off, Update starts one _hit run at a
 * time, guarded by isAnimating. A run shakes through the anticipation, enables the attack
 * collider, fires the hit animation and waits for AttackAnimFinished. It then keeps the block
 * active through the hit and block phases, before recovery and a cooldown. The animator stops
 * while the fridge is active.
 */
using UnityEngine;
using MovementEffects;
using System.Collections;
using System.Collections.Generic;

public class Shoe : ObstacleBase
{
	bool isAnimating;
	public float AnimationSpeed { get; private set; }
	public float AnimationSpeedMod => Singleton<Player>.Instance.isFridgeActive ? 0f : 1f;
	public float FinalAnimationSpeed => _original_speed * AnimationSpeedMod;

	public Collider2D attackCollider;
	public GameObject attack;
	public GameObject block;
	public Transform hiPosition;
	float size;
	float timer;
	float antecipation;
	float hitDuration;
	float blockDuration;
	float recoverDuration;
	float cooldown;

	public Animator myAnim;
	public ShakeTransform shakeTransform;
	public AudioSource hitSound;
	bool attacking;

	private float _original_speed;

	protected override void Awake()
	{
		base.Awake();
		_original_speed = myAnim.speed;
	}

	void Update()
	{
		if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate) {
			hit();
		}

		myAnim.speed = FinalAnimationSpeed;
	}

	void OnEnable()
	{
		// _hit clears isAnimating only at its last step, so without this reset a run cut short
		// would block every later hit.
		isAnimating = false;
		killCoroutines();
		AnimationSpeed = _original_speed;
		distanceToActivate = Singleton<Player>.Instance.character.dicer.distanceToActivate;
		antecipation = Singleton<Player>.Instance.character.dicer.antecipation;
		hitDuration = Singleton<Player>.Instance.character.dicer.hitDuration;
		blockDuration = Singleton<Player>.Instance.character.dicer.blockDuration;
		recoverDuration = Singleton<Player>.Instance.character.dicer.recoverDuration;
		cooldown = Singleton<Player>.Instance.character.dicer.cooldown;
		size = Singleton<Player>.Instance.character.dicer.height;
		block.SetActiveCustom(false);
		attackCollider.gameObject.SetActiveCustom(false);
		shakeTransform.stop();
	}

	void OnDisable()
	{
		killCoroutines();
	}

	void OnDestroy()
	{
		isAnimating = false;
		killCoroutines();
	}

	void hit()
	{
		if (!isAnimating && !Singleton<Player>.Instance.isFridgeActive)
			Timing.RunCoroutine(_hit(), guid);
	}

	IEnumerator<float> _hit()
	{
		isAnimating = true;
		block.SetActiveCustom(false);
		attackCollider.gameObject.SetActiveCustom(false);
		shakeTransform.shake(0.2f, 0.04f, antecipation);

		//Before attack
		yield return Timing.WaitForSeconds(antecipation / 3);
		yield return Timing.WaitForSeconds(antecipation / 3);
		yield return Timing.WaitForSeconds(antecipation / 3);

		float xPlayerPos = Singleton<Player>.Instance.transform.position.x;
		float myXPos = transform.position.x;
		// The sound plays only when the shoe is between 5 units behind and 25 units ahead of the
		// player; for example, a shoe at 110 and a player at 90 give 20, so it plays.
		if (myXPos - xPlayerPos > -5 && myXPos - xPlayerPos < 25) {
			hitSound.PlayOneShot(hitSound.clip);
		}

		attackCollider.gameObject.SetActiveCustom(true);
		myAnim.SetTrigger("hit");

		attacking = true;
		//animation position
		timer = 0;
		// timer measures how long the hit animation ran until AttackAnimFinished cleared
		// attacking.
		while (attacking) {
			yield return 0;
			timer += Time.deltaTime;
		}

		block.SetActiveCustom(true);
		// For example, with hitDuration 0.3 and timer 0.1 this waits 0.2, then the next line waits
		// another 0.3 before the collider turns off.
		if (timer < hitDuration) {
			yield return Timing.WaitForSeconds(hitDuration - timer);
		}
		yield return Timing.WaitForSeconds(hitDuration);

		attackCollider.gameObject.SetActiveCustom(false);

		yield return Timing.WaitForSeconds(blockDuration);

		//returning
		yield return Timing.WaitForSeconds(recoverDuration);

		block.SetActiveCustom(false);
				
		//Waiting
		yield return Timing.WaitForSeconds(cooldown);

		isAnimating = false;
	}

	/// <summary>
	/// Ends the wait loop in _hit, then plays the dicer impact particles at hiPosition and shakes
	/// the camera.
	/// </summary>
	public void AttackAnimFinished()
	{
		attacking = false;
		Singleton<ParticleManager>.Instance.playDicerImpact(hiPosition.position);
		Singleton<CameraManager>.Instance.shake();
	}
}
