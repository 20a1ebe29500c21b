/*
 * Runs a warned strike that repeats while the player is near. Update starts _hit whenever none is
 * running and isFridgeActive is false; it also sets the Animator speed to zero while that flag is
 * set. _hit shakes the object and plays an alarm, then enables the block object and attack
 * collider and triggers the strike animation. It then waits for AttackAnimFinished before stepping
 * through the hit, block, recover and cooldown delays. OnEnable reads these durations from the
 * character's guillotine settings.
 */
using UnityEngine;
using System.Collections.Generic;

using MovementEffects;

public class Pelican : ObstacleBase
{
	[Header("Custom Collider")]
	public Collider2D attackCollider;

	[Header("Hit Positions")]
	public GameObject attack;
	public GameObject block;

	[Header("Particle Positions")]
	public Transform hiPosition;

	[Header("Animation Triggers")]
	public Animator Animator;
	public string hitTrigger;
    public float AnimationSpeed { get; private set; }
    public float AnimationSpeedMod { get { return Singleton<Player>.Instance.isFridgeActive ? 0 : 1; } }
    /// <summary>
    /// Original Animator speed times 0 or 1, so the animation pauses exactly while isFridgeActive
    /// is set; Update applies it every frame.
    /// </summary>
    public float FinalAnimationSpeed { get { return _original_speed * AnimationSpeedMod; } }

	public string alarmTrigger;
	public ShakeTransform shakeTransform;

	public AudioSource hitSound;


	/// <summary>
	/// True from the start of _hit until its cooldown ends, so strikes never overlap.
	/// </summary>
	private bool isAnimating;

	private float size;
	private float timer;

    // Properties
    private float antecipation;
    private float hitDuration;
    private float blockDuration;
    private float recoverDuration;
    private float cooldown;
    
    private bool attacking;

    float _original_speed;
    protected override void Awake ()
    {
        base.Awake ();
        // Stored once here as the base that FinalAnimationSpeed scales.
        _original_speed = Animator.speed;
    }

    private void Update()
    {
        if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate)
            hit();
        Animator.speed = FinalAnimationSpeed;
    }

    private void OnEnable ()
	{
		isAnimating = false;

        AnimationSpeed = _original_speed;

		killCoroutines ();

        distanceToActivate = Singleton<Player>.Instance.character.guillotine.distanceToActivate;
        antecipation = Singleton<Player>.Instance.character.guillotine.antecipation;
        hitDuration = Singleton<Player>.Instance.character.guillotine.hitDuration;
        blockDuration = Singleton<Player>.Instance.character.guillotine.blockDuration;
        recoverDuration = Singleton<Player>.Instance.character.guillotine.recoverDuration;
        cooldown = Singleton<Player>.Instance.character.guillotine.cooldown;
        size = Singleton<Player>.Instance.character.guillotine.height;

        // Each enable starts with block, collider and shake cleared, whatever state an earlier
        // strike left them in.
        block.SetActiveCustom(false);
        attackCollider.gameObject.SetActiveCustom(false);

        shakeTransform.stop();
	}

	private void OnDisable()
	{
		killCoroutines ();
	}

	private void OnDestroy()
	{
		isAnimating = false;

		killCoroutines ();
	}

	private void hit()
	{
		if (!isAnimating && !Singleton<Player>.Instance.isFridgeActive)
			Timing.RunCoroutine (_hit(), guid);
	}

	private IEnumerator<float> _hit()
	{
		isAnimating = true;

		Animator.SetTrigger (alarmTrigger);

        block.SetActiveCustom(false);
        attackCollider.gameObject.SetActiveCustom(false);

        // The shake lasts the whole antecipation, which is then waited out in three equal parts.
        shakeTransform.shake(0.2f, 0.04f, antecipation);
        
		yield return Timing.WaitForSeconds (antecipation / 3.0f);
		yield return Timing.WaitForSeconds (antecipation / 3.0f);
		yield return Timing.WaitForSeconds (antecipation / 3.0f);


        block.SetActiveCustom(true);
        attackCollider.gameObject.SetActiveCustom(true);


        Animator.SetTrigger(hitTrigger);

        float xPlayerPos = Singleton<Player>.Instance.transform.position.x;
        float myXPos = this.transform.position.x;

        // The sound plays only if the obstacle's x is less than 5 behind the player's and less
        // than 25 ahead. Example: player at 10 and obstacle at 30 gives 20, so it plays.
        if((myXPos - xPlayerPos) > -5.0f && (myXPos - xPlayerPos) < 25.0f)
            hitSound.PlayOneShot(hitSound.clip);

        attacking = true;
        timer = 0f;
        // Counts seconds until AttackAnimFinished clears attacking; without that call, the
        // coroutine stays in this loop.
        while(attacking)
        {
            yield return 0f;
            timer += Time.deltaTime;
        }

        // The collider stays on for at least hitDuration after the strike trigger, then for
        // hitDuration more. Example: hitDuration 0.3 and the animation finishing at 0.1 s gives
        // waits of 0.2 and 0.3, so the collider turns off 0.6 s after the trigger.
        if(timer < hitDuration)
            yield return Timing.WaitForSeconds (hitDuration - timer);

        yield return Timing.WaitForSeconds (hitDuration);

        attackCollider.gameObject.SetActiveCustom(false);

        yield return Timing.WaitForSeconds (blockDuration);

		yield return Timing.WaitForSeconds (recoverDuration);

        block.SetActiveCustom(false);

		yield return Timing.WaitForSeconds (cooldown);

		isAnimating = false;
	}

    public void AttackAnimFinished()
    {
        attacking = false;

        Singleton<ParticleManager>.Instance.playGuillotineImpact(hiPosition.position);
        Singleton<CameraManager>.Instance.shake();
    }
}
