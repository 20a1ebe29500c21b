/*
 * Moves one blade, either a Slicer that sweeps sideways on a cosine or a vertical saw that rises
 * and falls on a sine and pauses at the top. For the vertical types it also keeps a looping 3D
 * FMOD sound on the blade. OnEnable reads the settings for the current type from the player's
 * character and places the obstacle and blade. Update advances the phase timer while the player is
 * near and isFridgeActive is false. FixedUpdate turns that timer into a Rigidbody2D position and
 * ramps the sound's "switch" parameter at each end of travel.
 */
using UnityEngine;
using System.Collections.Generic;

using MovementEffects;

using FMODUnity;

public class Saw : ObstacleBase
{
    [Header("Renderer")]
    public GameObject saw;

    private bool isAnimating;

    private float size;

    private float loopDuration;
    private float waitDuration;
    private FMOD.Studio.EventInstance audioLoop;

    private int direction;
    private float start;
    private float end;

    /// <summary>
    /// moveTimer is the phase fed to the sine or cosine. move2Timer counts time since the last
    /// pause, and waitTimer is the pause left.
    /// </summary>
    private float moveTimer;
    private float move2Timer;
    private float waitTimer;

    private Rigidbody2D rb;

    protected override void Awake ()
    {
        base.Awake ();

        rb = saw.GetComponent<Rigidbody2D>();
    }

    private void Update ()
    {
        // While the player is out of range or isFridgeActive is set, the timers stop, so
        // FixedUpdate keeps placing the blade in the same spot.
        if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate && !Singleton<Player>.Instance.isFridgeActive)
        {
            if (waitTimer > 0.0f)
                waitTimer -= Time.deltaTime;

            switch (type)
            {
                case ObstacleType.VerticalSaw:
                case ObstacleType.InvertedVerticalSaw:
                    // A vertical blade moves only outside a pause. After 2 · loopDuration of
                    // motion, move2Timer resets and waitDuration of standing still begins.
                    if (waitTimer <= 0.0f)
                    {
                        moveTimer += Time.deltaTime;
                        move2Timer += Time.deltaTime;
                        if (move2Timer >= 2.0f * loopDuration)
                        {
                            move2Timer = 0.0f;
                            waitTimer = waitDuration;
                        }
                    }
                    break;

                // The Slicer never pauses; its timer runs on every frame in range.
                default:
                    moveTimer += Time.deltaTime;
                    break;
            }
        }
    }

    private void FixedUpdate ()
    {
        if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate)
        {
            if (audioLoop != null)
                audioLoop.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));

            switch (type)
            {
                case ObstacleType.Slicer:
                    // x = size/2 + (size/2)·cos(t·π/loopDuration), which runs between 0 and size.
                    // Example: size 6 and loopDuration 1 give 6, 3 and 0 at t = 0, 0.5 and 1.
                    rb.MovePosition ((Vector2)transform.position + Vector2.right * (0.5f * size + 0.5f * size * Mathf.Cos (moveTimer * Mathf.PI / loopDuration)));
                    break;

                case ObstacleType.VerticalSaw:
                    // y runs from 1.5 to 1.5 + size and peaks at t = loopDuration/2; the inverted
                    // case subtracts the sine, which puts the top at t = 1.5 · loopDuration.
                    rb.MovePosition ((Vector2)transform.position + Vector2.up * (1.5f + 0.5f * size + 0.5f * size * Mathf.Sin (moveTimer * Mathf.PI / loopDuration)));
                    break;

                case ObstacleType.InvertedVerticalSaw:
                    rb.MovePosition ((Vector2)transform.position + Vector2.up * (1.5f + 0.5f * size - 0.5f * size * Mathf.Sin (moveTimer * Mathf.PI / loopDuration)));
                    break;
            }

            // The 0.1 margins detect each end of vertical travel without needing the exact bound.
            // Each detection ramps switch over 0.1 s and swaps start and end, so the parameter
            // alternates between 0 and 1.
            if (direction > 0)
            {
                if (saw.transform.localPosition.y < 1.6f)
                {
                    direction = -1;

                    LeanTween.value (saw.gameObject, setSwitch, start, end, 0.1f).setEaseOutQuad ();
                    start = start == 0 ? 1 : 0;
                    end = end == 0 ? 1 : 0;
                }
            }
            else
            {
                if (saw.transform.localPosition.y > 1.5f + size - 0.1f)
                {
                    direction = 1;
                    LeanTween.value (saw.gameObject, setSwitch, start, end, 0.1f).setEaseOutQuad ();
                    start = start == 0 ? 1 : 0;
                    end = end == 0 ? 1 : 0;
                }
            }
        }
    }

 	private void OnEnable ()
	{
		isAnimating = false;

		killCoroutines ();

        LeanTween.cancel (saw.gameObject);

        moveTimer = 0;
        waitTimer = 0;

        switch (type)
        {
            case ObstacleType.Slicer:
                distanceToActivate = Singleton<Player>.Instance.character.slicer.distanceToActivate;
                loopDuration = Singleton<Player>.Instance.character.slicer.loopDuration;
                // The Slicer root sits 4 units left at its configured height, and the blade starts
                // at local y = size.
                transform.localPosition = new Vector3 (-4.0f, Singleton<Player>.Instance.character.slicer.height, 0.0f);
                size = Singleton<Player>.Instance.character.slicer.length;
                saw.transform.localPosition = Vector3.up * size;
                break;

            case ObstacleType.VerticalSaw:
            case ObstacleType.InvertedVerticalSaw:
                distanceToActivate = Singleton<Player>.Instance.character.verticalSaw.distanceToActivate;
                loopDuration = Singleton<Player>.Instance.character.verticalSaw.loopDuration;
                waitDuration = Singleton<Player>.Instance.character.verticalSaw.waitDuration;
                transform.localPosition = Vector3.up * Singleton<Player>.Instance.character.verticalSaw.height;
                size = Singleton<Player>.Instance.character.verticalSaw.length;
                // Vertical blades start at the middle of their travel.
                saw.transform.localPosition = Vector3.up * (1.5f + size * 0.5f);
                break;
        }

        // Makes move2Timer reach 2 · loopDuration exactly when the blade is at the top. With
        // moveTimer starting at 0, the normal type peaks at 0.5 · loopDuration (1.5 + 0.5 = 2).
        // The inverted type peaks at 1.5 · loopDuration (0.5 + 1.5 = 2).
        switch (type)
        {
            case ObstacleType.VerticalSaw:
                move2Timer = 1.5f * loopDuration;
                break;

            case ObstacleType.InvertedVerticalSaw:
                move2Timer = 0.5f * loopDuration;
                break;
        }

        // -1 means the first top reached ramps switch from 0 to 1.
        direction = -1;
        start = 0;
        end = 1;

        // Created once and reused across enables, for saw types only. The Slicer gets no instance,
        // so setSwitch does nothing for it.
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
        }
	}

	private void OnDisable()
	{
		killCoroutines ();

		isAnimating = false;

		killCoroutines ();

        LeanTween.cancel(saw.gameObject);

		// The event is stopped but kept for reuse on the next enable; OnDestroy releases it.
		if (audioLoop != null)
			audioLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
	}

	private void OnDestroy()
	{
		killCoroutines ();

		isAnimating = false;

        LeanTween.cancel(saw.gameObject);

		if (audioLoop != null)
			audioLoop.release();
	}

    private void setSwitch (float val)
    {
        if (audioLoop != null)
            audioLoop.setParameterValue("switch", val);
    }

	private void hit()
	{
		// Also blocked while the tutorial is on.
		if (!isAnimating && !Singleton<Player>.Instance.isFridgeActive && !GameplayUI.isTutorialEnabled)
			Timing.RunCoroutine (_hit(), Segment.FixedUpdate, guid);
	}

	/// <summary>
	/// Tweens the blade through one cycle and waits out each leg, so isAnimating covers the whole
	/// sequence. The Slicer goes to local y 0 and back to size over 2 · loopDuration. The vertical
	/// types follow the same legs as DoubleSaw's _hit01, pausing waitDuration at the top.
	/// </summary>
	private IEnumerator<float> _hit()
	{
		isAnimating = true;

        switch (type)
        {
            case ObstacleType.Slicer:
                LeanTween.moveLocalY (saw.gameObject, 0, loopDuration).setEaseInOutSine();
                yield return Timing.WaitForSeconds (loopDuration);

                LeanTween.moveLocalY (saw.gameObject, size, loopDuration).setEaseInOutSine();
                yield return Timing.WaitForSeconds (loopDuration);
                break;

            case ObstacleType.VerticalSaw:
                LeanTween.moveLocalY (saw.gameObject, 1.5f + size, loopDuration * 0.5f).setEaseOutSine();
                yield return Timing.WaitForSeconds (loopDuration * 0.5f);

                if (waitDuration > 0.0f)
                    yield return Timing.WaitForSeconds (waitDuration);
                
                LeanTween.moveLocalY (saw.gameObject, 1.5f, loopDuration).setEaseInOutSine();
                yield return Timing.WaitForSeconds (loopDuration);

                LeanTween.moveLocalY (saw.gameObject, 1.5f + size * 0.5f, loopDuration * 0.5f).setEaseInSine();
                yield return Timing.WaitForSeconds (loopDuration * 0.5f);
                break;

            case ObstacleType.InvertedVerticalSaw:
                LeanTween.moveLocalY (saw.gameObject, 1.5f, loopDuration * 0.5f).setEaseOutSine();
                yield return Timing.WaitForSeconds (loopDuration * 0.5f);

                LeanTween.moveLocalY (saw.gameObject, 1.5f + size, loopDuration).setEaseInOutSine();
                yield return Timing.WaitForSeconds (loopDuration);

                if (waitDuration > 0.0f)
                    yield return Timing.WaitForSeconds (waitDuration);
                
                LeanTween.moveLocalY (saw.gameObject, 1.5f + size * 0.5f, loopDuration * 0.5f).setEaseInSine();
                yield return Timing.WaitForSeconds (loopDuration * 0.5f);
                break;
        }

		isAnimating = false;
	}

}
