/*
 * Runs three guillotine cutters that drop in a staggered order while the player is within the
 * activation distance, tuned from the character's tripleGuillotine settings on every enable.
 * Update tries cutter 1 on every frame, cutter 2 once waitTimer reaches zero, and cutter 3 once
 * waitTimer2 does. Each cutter has its own isAnimating flag, so its coroutine runs one cycle at a
 * time. A cycle lights three warning lamps over the anticipation, arms the collider, drops the
 * cutter, reacts at impact, lifts it back, then waits out the block, recover and cooldown times.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using MovementEffects;
using SausuageRun.Utilities;
using UnityEngine;

public class TrippleCutter : ObstacleBase
{
    /// <summary>
    /// Index 0 is the resting sprite, set on enable and after impact; index 1 is the lit sprite
    /// used during anticipation.
    /// </summary>
    public Sprite[] lightSprites;
    /// <summary>
    /// Lamps are named lightNN_C, where NN is the order they light within a cycle and C is the
    /// cutter they belong to. Any of them may be left unassigned, because every use is
    /// null-checked.
    /// </summary>
    public SpriteRenderer light01_1;
    public SpriteRenderer light02_1;
    public SpriteRenderer light03_1;
    public SpriteRenderer light01_2;
    public SpriteRenderer light02_2;
    public SpriteRenderer light03_2;
    public SpriteRenderer light01_3;
    public SpriteRenderer light02_3;
    public SpriteRenderer light03_3;
    /// <summary>
    /// Hit zones, each switched on as its cutter starts to drop and off once blockDuration has
    /// passed after the lift begins.
    /// </summary>
    public Collider2D attackCollider1;
    public Collider2D attackCollider2;
    public Collider2D attackCollider3;
    public GameObject cutter1;
    public GameObject cutter2;
    public GameObject cutter3;
    public GameObject block1;
    public GameObject block2;
    public GameObject block3;
    public Transform hiPosition1;
    public Transform hiPosition2;
    public Transform hiPosition3;
    public ShakeTransform shakeTransform1;
    public ShakeTransform shakeTransform2;
    public ShakeTransform shakeTransform3;
    bool isAnimating1;
    bool isAnimating2;
    bool isAnimating3;
    /// <summary>
    /// Countdown before cutter 2 may start; waitTimer2 starts at twice this value, so cutter 3
    /// trails by the same step again.
    /// </summary>
    float waitTimer;
    float waitTimer2;
    /// <summary>
    /// Raised local y for every cutter, taken from the height setting; cutters are placed here on
    /// enable and tween back here after each drop.
    /// </summary>
    float size;
    float hitDuration;
    float blockDuration;
    float recoverDuration;
    float cooldown;

    void Update()
    {
        // For example, with an offset of 0.5, cutter 1 starts on the first frame in range, cutter
        // 2 after 0.5 s in range and cutter 3 after 1.0 s. The timers count only on in-range
        // frames and are not reset until the next enable.
        if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate)
        {
            hit01();
            if (waitTimer <= 0)
            {
                hit02();
            }
            else
            {
                waitTimer -= Time.deltaTime;
            }
            if (waitTimer2 <= 0)
            {
                hit03();
            }
            else
            {
                waitTimer2 -= Time.deltaTime;
            }
        }
    }

    void OnEnable()
    {
        // Cleared along with the coroutines, so a cycle stopped mid-way by a disable does not keep
        // its cutter from starting again.
        isAnimating1 = false;
        isAnimating2 = false;
        isAnimating3 = false;
        killCoroutines();
        distanceToActivate = Singleton<Player>.Instance.character.tripleGuillotine.distanceToActivate;
        antecipation = Singleton<Player>.Instance.character.tripleGuillotine.antecipation;
        hitDuration = Singleton<Player>.Instance.character.tripleGuillotine.hitDuration;
        blockDuration = Singleton<Player>.Instance.character.tripleGuillotine.blockDuration;
        recoverDuration = Singleton<Player>.Instance.character.tripleGuillotine.recoverDuration;
        cooldown = Singleton<Player>.Instance.character.tripleGuillotine.cooldown;
        size = Singleton<Player>.Instance.character.tripleGuillotine.height;
        waitTimer = Singleton<Player>.Instance.character.tripleGuillotine.offset;
        waitTimer2 = waitTimer * 2f;
        // Every lamp goes back to the resting sprite, so lamps lit by a cycle that was cut short
        // do not show lit after re-enabling.
        if (light01_1 != null)
        {
            light01_1.sprite = lightSprites[0];
        }
        if (light02_1 != null)
        {
            light02_1.sprite = lightSprites[0];
        }
        if (light03_1 != null)
        {
            light03_1.sprite = lightSprites[0];
        }
        if (light01_2 != null)
        {
            light01_2.sprite = lightSprites[0];
        }
        if (light02_2 != null)
        {
            light02_2.sprite = lightSprites[0];
        }
        if (light03_2 != null)
        {
            light03_2.sprite = lightSprites[0];
        }
        if (light01_3 != null)
        {
            light01_3.sprite = lightSprites[0];
        }
        if (light02_3 != null)
        {
            light02_3.sprite = lightSprites[0];
        }
        if (light03_3 != null)
        {
            light03_3.sprite = lightSprites[0];
        }
        // Tweens are cancelled on each cutter object, because the drop and lift tweens run on the
        // cutters and not on this object.
        LeanTween.cancel(cutter1.gameObject);
        LeanTween.cancel(cutter2.gameObject);
        LeanTween.cancel(cutter3.gameObject);
        block1.SetActiveCustom(false);
        block2.SetActiveCustom(false);
        block3.SetActiveCustom(false);
        attackCollider1.gameObject.SetActiveCustom(false);
        attackCollider2.gameObject.SetActiveCustom(false);
        attackCollider3.gameObject.SetActiveCustom(false);
        // Each cutter snaps back to the raised height, keeping its local x and z, so every cycle
        // starts from the same point.
        Vector3 position = cutter1.transform.localPosition;
        position.y = size;
        cutter1.transform.localPosition = position;
        position = cutter2.transform.localPosition;
        position.y = size;
        cutter2.transform.localPosition = position;
        position = cutter3.transform.localPosition;
        position.y = size;
        cutter3.transform.localPosition = position;
        shakeTransform1.stop();
        shakeTransform2.stop();
        shakeTransform3.stop();
    }

    void OnDisable()
    {
        killCoroutines();
        // Only tweens on this object are cancelled here; the cutter tweens are cancelled in
        // OnEnable and OnDestroy.
        LeanTween.cancel(gameObject);
    }

    void OnDestroy()
    {
        isAnimating1 = false;
        isAnimating2 = false;
        isAnimating3 = false;
        killCoroutines();
        LeanTween.cancel(cutter1.gameObject);
        LeanTween.cancel(cutter2.gameObject);
        LeanTween.cancel(cutter3.gameObject);
    }

    void hit01()
    {
        // A new cycle starts only after this cutter's previous one has fully ended, including its
        // cooldown, and never while the fridge is active.
        if (!isAnimating1 && !Singleton<Player>.Instance.isFridgeActive)
        {
            Timing.RunCoroutine(_hit01(), guid);
        }
    }

    IEnumerator<float> _hit01()
    {
        isAnimating1 = true;
        block1.SetActiveCustom(false);
        attackCollider1.gameObject.SetActiveCustom(false);
        // antecipation is recomputed on every read, so in cheat mode the shake length and each of
        // the three lamp steps below can all differ.
        shakeTransform1.shake(0.2f, 0.04f, antecipation);
        if (light01_1 != null)
        {
            light01_1.sprite = lightSprites[1];
        }
        // Each lamp step waits a third of the anticipation. With 0.9 s, the lamps light at 0, 0.3
        // and 0.6 s, and the drop starts at 0.9 s.
        yield return Timing.WaitForSeconds(antecipation / 3f);
        if (light02_1 != null)
        {
            light02_1.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        if (light03_1 != null)
        {
            light03_1.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        // The collider is armed as the drop begins, before the cutter reaches the bottom.
        attackCollider1.gameObject.SetActiveCustom(true);
        LeanTween.moveLocalY(cutter1.gameObject, -1.8f, hitDuration).setEaseOutBounce();
        if (Singleton<AudioManager>.Instance != null)
        {
            Singleton<AudioManager>.Instance.playGuillotineHit(cutter1.transform.position);
        }
        float timer = 0;
        // Impact is found by position: the tween aims for local y -1.8, and the loop waits frame
        // by frame until the cutter passes -1.4, adding up the elapsed time in timer.
        while (cutter1.transform.localPosition.y > -1.4f)
        {
            yield return 0;
            timer += Time.deltaTime;
        }
        Singleton<ParticleManager>.Instance.playGuillotineImpact(hiPosition1.position);
        Singleton<CameraManager>.Instance.shake();
        if (light01_1 != null)
        {
            light01_1.sprite = lightSprites[0];
        }
        if (light02_1 != null)
        {
            light02_1.sprite = lightSprites[0];
        }
        if (light03_1 != null)
        {
            light03_1.sprite = lightSprites[0];
        }
        block1.SetActiveCustom(true);
        // Tops the wait up to hitDuration, then a further full hitDuration passes before the lift.
        // For example, hitDuration 0.5 with impact at 0.3 s adds 0.2 s and then 0.5 s.
        if (timer < hitDuration)
        {
            yield return Timing.WaitForSeconds(hitDuration - timer);
        }
        yield return Timing.WaitForSeconds(hitDuration);
        // The lift runs at the same time as the blockDuration wait; the collider and block stay
        // live until that wait ends.
        LeanTween.moveLocalY(cutter1.gameObject, size, recoverDuration).setEaseOutQuint();
        yield return Timing.WaitForSeconds(blockDuration);
        block1.SetActiveCustom(false);
        attackCollider1.gameObject.SetActiveCustom(false);
        yield return Timing.WaitForSeconds(recoverDuration);
        yield return Timing.WaitForSeconds(cooldown);
        // Cleared last, so this cutter's next drop comes no sooner than recoverDuration plus
        // cooldown after its block clears.
        isAnimating1 = false;
    }

    void hit02()
    {
        if (!isAnimating2 && !Singleton<Player>.Instance.isFridgeActive)
        {
            Timing.RunCoroutine(_hit02(), guid);
        }
    }

    IEnumerator<float> _hit02()
    {
        // Same sequence as cutter 1, using the second set of lamps, collider, block, shake
        // component and impact point.
        isAnimating2 = true;
        block2.SetActiveCustom(false);
        attackCollider2.gameObject.SetActiveCustom(false);
        shakeTransform2.shake(0.2f, 0.04f, antecipation);
        if (light01_2 != null)
        {
            light01_2.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        if (light02_2 != null)
        {
            light02_2.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        if (light03_2 != null)
        {
            light03_2.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        attackCollider2.gameObject.SetActiveCustom(true);
        LeanTween.moveLocalY(cutter2.gameObject, -1.8f, hitDuration).setEaseOutBounce();
        // The hit sound plays at the cutter's world position as the drop starts, and only when an
        // AudioManager exists.
        if (Singleton<AudioManager>.Instance != null)
        {
            Singleton<AudioManager>.Instance.playGuillotineHit(cutter2.transform.position);
        }
        float timer = 0;
        while (cutter2.transform.localPosition.y > -1.4f)
        {
            yield return 0;
            timer += Time.deltaTime;
        }
        // Particles appear at hiPosition2 and the camera shakes once for each cutter impact, so
        // staggered drops can give up to three shakes per round.
        Singleton<ParticleManager>.Instance.playGuillotineImpact(hiPosition2.position);
        Singleton<CameraManager>.Instance.shake();
        if (light01_2 != null)
        {
            light01_2.sprite = lightSprites[0];
        }
        if (light02_2 != null)
        {
            light02_2.sprite = lightSprites[0];
        }
        if (light03_2 != null)
        {
            light03_2.sprite = lightSprites[0];
        }
        block2.SetActiveCustom(true);
        if (timer < hitDuration)
        {
            yield return Timing.WaitForSeconds(hitDuration - timer);
        }
        yield return Timing.WaitForSeconds(hitDuration);
        LeanTween.moveLocalY(cutter2.gameObject, size, recoverDuration).setEaseOutQuint();
        yield return Timing.WaitForSeconds(blockDuration);
        block2.SetActiveCustom(false);
        attackCollider2.gameObject.SetActiveCustom(false);
        yield return Timing.WaitForSeconds(recoverDuration);
        yield return Timing.WaitForSeconds(cooldown);
        isAnimating2 = false;
    }

    void hit03()
    {
        if (!isAnimating3 && !Singleton<Player>.Instance.isFridgeActive)
        {
            Timing.RunCoroutine(_hit03(), guid);
        }
    }

    IEnumerator<float> _hit03()
    {
        // Same sequence for cutter 3, whose first drop in range waits on waitTimer2 in Update.
        isAnimating3 = true;
        block3.SetActiveCustom(false);
        attackCollider3.gameObject.SetActiveCustom(false);
        shakeTransform3.shake(0.2f, 0.04f, antecipation);
        if (light01_3 != null)
        {
            light01_3.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        if (light02_3 != null)
        {
            light02_3.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        if (light03_3 != null)
        {
            light03_3.sprite = lightSprites[1];
        }
        yield return Timing.WaitForSeconds(antecipation / 3f);
        attackCollider3.gameObject.SetActiveCustom(true);
        LeanTween.moveLocalY(cutter3.gameObject, -1.8f, hitDuration).setEaseOutBounce();
        if (Singleton<AudioManager>.Instance != null)
        {
            Singleton<AudioManager>.Instance.playGuillotineHit(cutter3.transform.position);
        }
        float timer = 0;
        // The -1.4 threshold sits above the -1.8 target, so the wait ends the first time the
        // bouncing tween crosses it, before the tween settles.
        while (cutter3.transform.localPosition.y > -1.4f)
        {
            yield return 0;
            timer += Time.deltaTime;
        }
        Singleton<ParticleManager>.Instance.playGuillotineImpact(hiPosition3.position);
        Singleton<CameraManager>.Instance.shake();
        if (light01_3 != null)
        {
            light01_3.sprite = lightSprites[0];
        }
        if (light02_3 != null)
        {
            light02_3.sprite = lightSprites[0];
        }
        if (light03_3 != null)
        {
            light03_3.sprite = lightSprites[0];
        }
        block3.SetActiveCustom(true);
        if (timer < hitDuration)
        {
            yield return Timing.WaitForSeconds(hitDuration - timer);
        }
        // This full hitDuration wait follows the top-up above, as in the other two cycles.
        yield return Timing.WaitForSeconds(hitDuration);
        LeanTween.moveLocalY(cutter3.gameObject, size, recoverDuration).setEaseOutQuint();
        yield return Timing.WaitForSeconds(blockDuration);
        block3.SetActiveCustom(false);
        attackCollider3.gameObject.SetActiveCustom(false);
        yield return Timing.WaitForSeconds(recoverDuration);
        yield return Timing.WaitForSeconds(cooldown);
        isAnimating3 = false;
    }
}
