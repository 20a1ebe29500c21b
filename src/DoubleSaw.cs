/*
 * Moves two saw blades up and down on a sine curve above the obstacle, pausing each blade at the
 * top of its cycle, and ties a looping 3D FMOD sound to their motion. OnEnable reads timing and
 * size settings from the player's character, puts both blades at their starting phase and starts
 * the sound. Update advances each blade's phase timers only while the player is near and
 * isFridgeActive is false. FixedUpdate turns those timers into Rigidbody2D positions and ramps the
 * sound's "switch" parameter each time the first blade reaches an end of its travel. OnDisable
 * stops the sound and OnDestroy releases it.
 */
using UnityEngine;
using System.Collections.Generic;

using MovementEffects;

using FMODUnity;

public class DoubleSaw : ObstacleBase
{
    [Header("Renderer")]
    public GameObject saw01;
    public GameObject saw02;

    /// <summary>
    /// isAnimating guards hit01 and isAnimating2 guards hit02. Each is true while that blade's
    /// coroutine runs, so a second one is not started on top of it.
    /// </summary>
    private bool isAnimating;
    private bool isAnimating2;

    /// <summary>
    /// Vertical travel of each blade: the computed positions stay between 1.5 and 1.5 + size above
    /// the obstacle origin.
    /// </summary>
    private float size;

    /// <summary>
    /// Half the sine period, so a full up-and-down cycle takes 2 * loopDuration of timer time.
    /// loopOffset is the first blade's phase lead and, in the default case, the delay before hit02
    /// starts.
    /// </summary>
    private float loopDuration;
    private float loopOffset;
    private float waitDuration;
    private FMOD.Studio.EventInstance audioLoop;

    /// <summary>
    /// -1 while the first blade heads for the top and 1 while it heads for the bottom. start and
    /// end are the from and to values of the next switch tween; they are swapped after each tween,
    /// so the parameter goes 0 to 1, then 1 to 0.
    /// </summary>
    private int direction;
    private float start;
    private float end;
    /// <summary>
    /// Counts down in FixedUpdate from loopOffset; hit02 is not started until it reaches zero.
    /// </summary>
    private float waitTimer;

    /// <summary>
    /// Phase timers fed into Mathf.Sin. They stop growing while the matching wait timer runs, which
    /// holds that blade still.
    /// </summary>
    private float move01Timer;
    private float move02Timer;

    /// <summary>
    /// Time since the blade's last pause. Reaching 2 * loopDuration starts a pause and resets it to
    /// zero. OnEnable picks its start value so this happens when the blade is at the top.
    /// </summary>
    private float move01Timer2;
    private float move02Timer2;

    private float wait01Timer;
    private float wait02Timer;

    private Rigidbody2D rb01;
    private Rigidbody2D rb02;

    protected override void Awake ()
    {
        base.Awake ();

        // Blades are placed with MovePosition, so saw01 and saw02 need a Rigidbody2D before the
        // first FixedUpdate.
        rb01 = saw01.GetComponent<Rigidbody2D>();
        rb02 = saw02.GetComponent<Rigidbody2D>();
    }

    private void Update ()
    {
        // Outside this range, or while isFridgeActive is set, both blades keep their phase, and
        // FixedUpdate keeps placing them at the same spot.
        if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate && !Singleton<Player>.Instance.isFridgeActive)
        {
            // up and down
            if (wait01Timer > 0.0f)
                wait01Timer -= Time.deltaTime;

            if (wait02Timer > 0.0f)
                wait02Timer -= Time.deltaTime;


            // Example with loopDuration 1 and waitDuration 0.5: after two seconds of motion,
            // move01Timer2 reaches 2 and is reset. For the next half second move01Timer is frozen
            // and the blade stands still.
            if (wait01Timer <= 0.0f)
            {
                move01Timer += Time.deltaTime;

                move01Timer2 += Time.deltaTime;

                if (move01Timer2 >= 2.0f * loopDuration)
                {
                    move01Timer2 = 0.0f;
                    wait01Timer = waitDuration;
                }
            }

            if (wait02Timer <= 0.0f)
            {
                move02Timer += Time.deltaTime;

                move02Timer2 += Time.deltaTime;

                if (move02Timer2 >= 2.0f * loopDuration)
                {
                    move02Timer2 = 0.0f;
                    wait02Timer = waitDuration;
                }
            }
        }
    }

    private void FixedUpdate ()
    {
        // Unlike Update, this does not check isFridgeActive; with the timers frozen, the positions
        // it computes just repeat.
        if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate)
        {
            if (audioLoop != null)
                audioLoop.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));

            switch (type)
            {
                // y = 1.5 + size/2 + (size/2)·sin(t·π/loopDuration), which runs from 1.5 to 1.5 +
                // size and peaks at t = loopDuration/2. Example: size 4 gives 3.5 at t = 0 and 5.5
                // at the peak.
                case ObstacleType.DoubleVerticalSaw:
                    rb01.MovePosition ((Vector2)transform.position + Vector2.up * (1.5f + 0.5f * size + 0.5f * size * Mathf.Sin (move01Timer * Mathf.PI / loopDuration)));
                    rb02.MovePosition ((Vector2)transform.position + Vector2.up * (1.5f + 0.5f * size + 0.5f * size * Mathf.Sin (move02Timer * Mathf.PI / loopDuration)));
                    break;

                // Subtracting the sine mirrors the motion: the blade goes down first and reaches
                // the top at t = 1.5 · loopDuration.
                case ObstacleType.InvertedDoubleVerticalSaw:
                    rb01.MovePosition ((Vector2)transform.position + Vector2.up * (1.5f + 0.5f * size - 0.5f * size * Mathf.Sin (move01Timer * Mathf.PI / loopDuration)));
                    rb02.MovePosition ((Vector2)transform.position + Vector2.up * (1.5f + 0.5f * size - 0.5f * size * Mathf.Sin (move02Timer * Mathf.PI / loopDuration)));
                    break;

                // For any other type, the blades are tweened by the coroutines instead. hit02
                // waits for waitTimer, so the second blade starts loopOffset seconds after the
                // first.
                default:
                    hit01 ();
                    if (waitTimer <= 0.0f)
                        hit02 ();
                    else
                        waitTimer -= Time.deltaTime;
                    break;
            }

            // Only saw01 is checked. The 0.1 margins let each end of travel be detected without
            // the blade landing on the exact bound in a physics step.
            if (direction > 0)
            {
                if (saw01.transform.localPosition.y < 1.6f)
                {
                    direction = -1;

                    // Ramps the sound's switch parameter over 0.1 s, then swaps start and end so
                    // the next end of travel ramps it back.
                    LeanTween.value (saw01.gameObject, setSwitch, start, end, 0.1f).setEaseOutQuad ();
                    start = start == 0 ? 1 : 0;
                    end = end == 0 ? 1 : 0;
                }
            }
            else
            {
                if (saw01.transform.localPosition.y > 1.5f + size - 0.1f)
                {
                    direction = 1;
                    LeanTween.value (saw01.gameObject, setSwitch, start, end, 0.1f).setEaseOutQuad ();
                    start = start == 0 ? 1 : 0;
                    end = end == 0 ? 1 : 0;
                }
            }
        }
    }

    private void OnEnable ()
	{
		isAnimating = false;
		isAnimating2 = false;

		killCoroutines ();
        // Timings come from the character's doubleVerticalSaw entry, but size is read from
        // verticalSaw.length.
        distanceToActivate = Singleton<Player>.Instance.character.doubleVerticalSaw.distanceToActivate;
        loopDuration = Singleton<Player>.Instance.character.doubleVerticalSaw.loopDuration;
        loopOffset = Singleton<Player>.Instance.character.doubleVerticalSaw.loopOffset;
        waitDuration = Singleton<Player>.Instance.character.doubleVerticalSaw.waitDuration;

        transform.localPosition = Vector3.up * (1.5f + Singleton<Player>.Instance.character.doubleVerticalSaw.height);

        size = Singleton<Player>.Instance.character.verticalSaw.length;

        LeanTween.cancel (saw01.gameObject);
        saw01.transform.localPosition = new Vector3 (0f, 1.5f + size * 0.5f, 0f);

        LeanTween.cancel (saw02.gameObject);
        saw02.transform.localPosition = new Vector3 (5.2f, 1.5f + size * 0.5f, 0f);

        direction = -1;
        start = 0;
        end = 1;

        waitTimer = loopOffset;

        // saw01 gets a phase lead of loopOffset. saw02 starts at phase zero, where the sine is 0,
        // which is the middle of its travel.
        move01Timer = loopOffset;
        move02Timer = 0;

        wait01Timer = 0;
        wait02Timer = 0;


        // Each second timer starts offset from its phase so that the first pause lands on the top.
        // Example for the normal type with loopDuration 2 and loopOffset 0.5: move01Timer starts
        // at 0.5 and move01Timer2 at 3.5. After 0.5 s, move01Timer is 1 (the sine peak) and
        // move01Timer2 reaches 4 = 2 · loopDuration.
        switch (type)
        {
            case ObstacleType.DoubleVerticalSaw:
                move01Timer2 = 1.5f * loopDuration + loopOffset;
                move02Timer2 = 1.5f * loopDuration;

                // Blades are put where FixedUpdate would compute for the starting timers, so the
                // first physics step does not make them jump.
                saw01.transform.localPosition = Vector2.up * (1.5f + 0.5f * size + 0.5f * size * Mathf.Sin (move01Timer * Mathf.PI / loopDuration));
                saw02.transform.localPosition = Vector2.right * 5.2f + Vector2.up * (1.5f + 0.5f * size + 0.5f * size * Mathf.Sin (move02Timer * Mathf.PI / loopDuration));
                break;

            case ObstacleType.InvertedDoubleVerticalSaw:
                // For the mirrored motion the top comes at t = 1.5 · loopDuration, so the second
                // timer starts only 0.5 · loopDuration ahead of the phase.
                move01Timer2 = 0.5f * loopDuration + loopOffset;
                move02Timer2 = 0.5f * loopDuration;

                saw01.transform.localPosition = Vector2.up * (1.5f + 0.5f * size - 0.5f * size * Mathf.Sin (move01Timer * Mathf.PI / loopDuration));
                saw02.transform.localPosition = Vector2.right * 5.2f + Vector2.up * (1.5f + 0.5f * size - 0.5f * size * Mathf.Sin (move02Timer * Mathf.PI / loopDuration));
                break;
        }

        // The event instance is created once and reused across enable cycles. Only the four saw
        // types get one, and only when an AudioManager exists.
        if (audioLoop == null)
        {
            switch (type)
            {
                case ObstacleType.VerticalSaw:
                case ObstacleType.DoubleVerticalSaw:
                case ObstacleType.InvertedVerticalSaw:
                case ObstacleType.InvertedDoubleVerticalSaw:
                    if (Singleton<AudioManager>.Instance != null)
                        audioLoop = Singleton<AudioManager>.Instance.createSawLoop(transform);
                    break;
            }
        }

        if (audioLoop != null)
        {
            audioLoop.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
            audioLoop.start();

            // Sets the switch parameter to 0, matching direction -1 and the reset start value.
            setSwitch(start);
        }
	}

	private void OnDisable()
	{
		killCoroutines ();

		isAnimating = false;
		isAnimating2 = false;

        LeanTween.cancel(saw01.gameObject);
        LeanTween.cancel(saw02.gameObject);

        // The instance is only stopped here, not released, so the next OnEnable restarts the same
        // event; OnDestroy releases it.
        if (audioLoop != null)
            audioLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

	private void OnDestroy()
	{
		killCoroutines ();

		isAnimating = false;
		isAnimating2 = false;

        LeanTween.cancel(saw01.gameObject);
        LeanTween.cancel(saw02.gameObject);

        if (audioLoop != null)
            audioLoop.release();
	}

	/// <summary>
	/// Starts saw01's tween sequence on the FixedUpdate segment under this obstacle's guid. It does
	/// nothing while one is running or while isFridgeActive is set.
	/// </summary>
	private void hit01()
	{
		if (!isAnimating && !Singleton<Player>.Instance.isFridgeActive)
			Timing.RunCoroutine (_hit01 (), Segment.FixedUpdate, guid);
	}

	/// <summary>
	/// Tweens saw01 from the middle through one full cycle and waits out each leg, so isAnimating
	/// stays true for 2 · loopDuration plus waitDuration. The normal type rises, pauses at the top,
	/// drops to the bottom and returns to the middle. The inverted type drops first, climbs to the
	/// top, pauses there and returns to the middle. Any other type moves nothing and clears the
	/// flag at once.
	/// </summary>
	private IEnumerator<float> _hit01()
	{
		isAnimating = true;
		switch (type)
		{
			case ObstacleType.DoubleVerticalSaw:
                LeanTween.moveLocalY (saw01.gameObject, 1.5f + size, loopDuration * 0.5f).setEaseOutSine();
                yield return Timing.WaitForSeconds (loopDuration * 0.5f);
			
				if (waitDuration > 0.0f)
					yield return Timing.WaitForSeconds (waitDuration);
				
                LeanTween.moveLocalY (saw01.gameObject, 1.5f, loopDuration).setEaseInOutSine();
				yield return Timing.WaitForSeconds (loopDuration);
			
				LeanTween.moveLocalY (saw01.gameObject, 1.5f + size * 0.5f, loopDuration * 0.5f).setEaseInSine();
				yield return Timing.WaitForSeconds (loopDuration * 0.5f);
				break;

			case ObstacleType.InvertedDoubleVerticalSaw:
                LeanTween.moveLocalY (saw01.gameObject, 1.5f, loopDuration * 0.5f).setEaseOutSine();
				yield return Timing.WaitForSeconds (loopDuration * 0.5f);
			
                LeanTween.moveLocalY (saw01.gameObject, 1.5f + size, loopDuration).setEaseInOutSine();
				yield return Timing.WaitForSeconds (loopDuration);
			
				if (waitDuration > 0.0f)
					yield return Timing.WaitForSeconds (waitDuration);
				
				LeanTween.moveLocalY (saw01.gameObject, 1.5f + size * 0.5f, loopDuration * 0.5f).setEaseInSine();
				yield return Timing.WaitForSeconds (loopDuration * 0.5f);
				break;
		}
		
		isAnimating = false;
	}

	private void hit02()
	{
		if (!isAnimating2 && !Singleton<Player>.Instance.isFridgeActive)
			Timing.RunCoroutine (_hit02 (), Segment.FixedUpdate, guid);
	}

	/// <summary>
	/// Same legs as _hit01, applied to saw02 and guarded by isAnimating2.
	/// </summary>
	private IEnumerator<float> _hit02()
	{
		isAnimating2 = true;
		
		switch (type)
		{
			case ObstacleType.DoubleVerticalSaw:
                LeanTween.moveLocalY (saw02.gameObject, 1.5f + size, loopDuration * 0.5f).setEaseOutSine();
				yield return Timing.WaitForSeconds (loopDuration * 0.5f);

				if (waitDuration > 0.0f)
					yield return Timing.WaitForSeconds (waitDuration);
				
                LeanTween.moveLocalY (saw02.gameObject, 1.5f, loopDuration).setEaseInOutSine();
				yield return Timing.WaitForSeconds (loopDuration);
				
                LeanTween.moveLocalY (saw02.gameObject, 1.5f + size * 0.5f, loopDuration * 0.5f).setEaseInSine();
				yield return Timing.WaitForSeconds (loopDuration * 0.5f);
				break;

			case ObstacleType.InvertedDoubleVerticalSaw:
                LeanTween.moveLocalY (saw02.gameObject, 1.5f, loopDuration * 0.5f).setEaseOutSine();
				yield return Timing.WaitForSeconds (loopDuration * 0.5f);

                LeanTween.moveLocalY (saw02.gameObject, 1.5f + size, loopDuration).setEaseInOutSine();
				yield return Timing.WaitForSeconds (loopDuration);

				if (waitDuration > 0.0f)
					yield return Timing.WaitForSeconds (waitDuration);
				
                LeanTween.moveLocalY (saw02.gameObject, 1.5f + size * 0.5f, loopDuration * 0.5f).setEaseInSine();
				yield return Timing.WaitForSeconds (loopDuration * 0.5f);
				break;
		}
		
		isAnimating2 = false;
	}

    /// <summary>
    /// Called by LeanTween with each interpolated value, and once by OnEnable.
    /// </summary>
    private void setSwitch (float val)
    {
        if (audioLoop != null)
            audioLoop.setParameterValue("switch", val);
    }
}
