/*
 * Slicer obstacle that, on each enable, takes its activation distance, loop duration, height and
 * saw offset from the player's character.slicer settings. While the player is within that distance
 * and the fridge is inactive, Update advances its timers. The animator runs at its original speed
 * except while the fridge is active, when it stops. An FMOD loop, when present, starts on enable,
 * follows the obstacle while the player is near and stops immediately on disable.
 */
using UnityEngine;
using MovementEffects;

public class Scythe : ObstacleBase
{
	public GameObject saw;

	bool isAnimating;
	public float AnimationSpeed { get; private set; }
	public float AnimationSpeedMod => Singleton<Player>.Instance.isFridgeActive ? 0f : 1f;
	public float FinalAnimationSpeed => _original_speed * AnimationSpeedMod;

	float size;
	float loopDuration;
	float waitDuration;

	FMOD.Studio.EventInstance audioLoop;
	int direction;

	float start;
	float end;
	float moveTimer;
	float move2Timer;
	float waitTimer;

	public Animator Animator;

	private float _original_speed;

	protected override void Awake()
	{
		base.Awake();
		_original_speed = Animator.speed;
	}

	void Update()
	{
		if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate &&
			!Singleton<Player>.Instance.isFridgeActive) {
			if (waitTimer > 0)
				waitTimer -= Time.deltaTime;

			moveTimer += Time.deltaTime;
		}

		Animator.speed = FinalAnimationSpeed;
	}

	void FixedUpdate()
	{
		if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate) {
			if (audioLoop != null) {
				audioLoop.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
			}
		}
	}

	void OnEnable()
	{
		isAnimating = false;
		AnimationSpeed = _original_speed;
		killCoroutines();
		moveTimer = 0;
		waitTimer = 0;
		distanceToActivate = Singleton<Player>.Instance.character.slicer.distanceToActivate;
		loopDuration = Singleton<Player>.Instance.character.slicer.loopDuration;
		// Placed 4 units left of its parent, at the configured height.
		transform.localPosition = new Vector3(-4, Singleton<Player>.Instance.character.slicer.height, 0);
		size = Singleton<Player>.Instance.character.slicer.length;
		// The saw sits size units up the local y axis from the pivot.
		saw.transform.localPosition = Vector3.up * size;

		if (audioLoop != null) {
			audioLoop.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
			audioLoop.start();
		}
	}

	void OnDisable()
	{
		isAnimating = false;
		killCoroutines();

		if (audioLoop != null) { 
			audioLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		}
	}

	void OnDestroy()
	{
		killCoroutines();
		isAnimating = false;
	}

}
