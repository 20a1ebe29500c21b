/*
 * Runs one warned strike each time its public hit method is called; no method here calls hit.
 * Update only sets the Animator speed to zero while isFridgeActive is set. _hit plays the alarm
 * and shake over antecipation, then enables the block object and attack collider with the strike
 * animation. It waits for AttackAnimFinished, clears the collider and block after the hit, block
 * and recover delays, and then holds for cooldown. OnEnable reads the timings from the character's
 * doubleGuillotine settings.
 */
using UnityEngine;
using System.Collections.Generic;

using MovementEffects;

public class PelicanRoot : ObstacleBase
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
    /// Original Animator speed times 0 or 1, applied every Update, which freezes the animation
    /// while isFridgeActive is set.
    /// </summary>
    public float FinalAnimationSpeed { get { return _original_speed * AnimationSpeedMod; } }

	public string alarmTrigger;
	public ShakeTransform shakeTransform;

	public AudioSource hitSound;


	/// <summary>
	/// True from the start of _hit until its cooldown ends.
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
        // Stored once as the base that FinalAnimationSpeed scales.
        _original_speed = Animator.speed;
    }

    private void Update ()
    {
        Animator.speed = FinalAnimationSpeed;
    }

    private void OnEnable ()
	{
		isAnimating = false;

        AnimationSpeed = _original_speed;

		killCoroutines ();

        distanceToActivate = Singleton<Player>.Instance.character.doubleGuillotine.distanceToActivate;
        antecipation = Singleton<Player>.Instance.character.doubleGuillotine.antecipation;
        hitDuration = Singleton<Player>.Instance.character.doubleGuillotine.hitDuration;
        blockDuration = Singleton<Player>.Instance.character.doubleGuillotine.blockDuration;
        recoverDuration = Singleton<Player>.Instance.character.doubleGuillotine.recoverDuration;
        cooldown = Singleton<Player>.Instance.character.doubleGuillotine.cooldown;
        size = Singleton<Player>.Instance.character.doubleGuillotine.height;

        // Each enable starts with block, collider and shake cleared, whatever an earlier strike
        // left.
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

	public void hit()
	{
		// A call made while a strike or cooldown is running, or while isFridgeActive is set, is
		// dropped rather than queued.
		if (!isAnimating && !Singleton<Player>.Instance.isFridgeActive)
				Timing.RunCoroutine (_hit(), guid);
	}

	private IEnumerator<float> _hit()
	{
		isAnimating = true;

		Animator.SetTrigger (alarmTrigger);

        block.SetActiveCustom(false);
        attackCollider.gameObject.SetActiveCustom(false);

        shakeTransform.shake(0.2f, 0.04f, antecipation);
        
		yield return Timing.WaitForSeconds (antecipation / 3.0f);
		yield return Timing.WaitForSeconds (antecipation / 3.0f);
		yield return Timing.WaitForSeconds (antecipation / 3.0f);


        block.SetActiveCustom(true);
        attackCollider.gameObject.SetActiveCustom(true);

		Animator.SetTrigger (hitTrigger);

        float xPlayerPos = Singleton<Player>.Instance.transform.position.x;
        float myXPos = this.transform.position.x;

        // Sound window: the obstacle must be less than 5 units behind the player's x and less than
        // 25 ahead.
        if((myXPos - xPlayerPos) > -5.0f && (myXPos - xPlayerPos) < 25.0f)
            hitSound.PlayOneShot(hitSound.clip);


        attacking = true;
        timer = 0f;
        // Yields one frame at a time and sums elapsed seconds until AttackAnimFinished clears
        // attacking.
        while(attacking)
        {
            yield return 0f;
            timer += Time.deltaTime;
        }

        // Example: hitDuration 0.3 and the animation ending at 0.1 s gives waits of 0.2 and then
        // 0.3, so the collider is on for 0.6 s after the trigger.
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

    /// <summary>
    /// Without this call after a strike, _hit never leaves its wait loop. It also plays the impact
    /// particles at hiPosition and shakes the camera.
    /// </summary>
    public void AttackAnimFinished()
    {
        attacking = false;

        Singleton<ParticleManager>.Instance.playGuillotineImpact(hiPosition.position);
        Singleton<CameraManager>.Instance.shake();
    }
}
