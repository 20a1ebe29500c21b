/*
 * Runs a hammer that swings down when the player comes within the activation distance or has died,
 * then lifts back up; its timings come from the character's hammer settings on every enable.
 * Update calls hit, which starts the _hit coroutine only when no swing is running and the fridge
 * is off. The isAnimating flag is the gate that keeps it to one swing at a time. During a swing
 * the attack collider is live only from impact until the lift starts, while the block object stays
 * up for a further blockDuration.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using MovementEffects;
using SausuageRun.Utilities;
using UnityEngine;

public class Hammer : ObstacleBase
{
    public Collider2D attackCollider;
    public ShakeTransform shakeTransform;
    public GameObject block;
    public Transform hitTransform;
    public Transform hiPosition;
    bool isAnimating = false;
    float hitDuration;
    float blockDuration;
    float recoverDuration;
    float cooldown;

    void Update()
    {
        if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate || !Singleton<Player>.Instance.isAlive)
        {
            hit();
        }
    }

    void OnEnable()
    {
        // Cleared along with the coroutines, so a swing stopped part-way by a disable does not
        // leave the gate shut after re-enabling.
        isAnimating = false;
        killCoroutines();
        LeanTween.cancel(gameObject);
        block.SetActiveCustom(false);
        attackCollider.gameObject.SetActiveCustom(false);
        transform.localRotation = Quaternion.identity;
        distanceToActivate = Singleton<Player>.Instance.character.hammer.distanceToActivate;
        antecipation = Singleton<Player>.Instance.character.hammer.antecipation;
        hitDuration = Singleton<Player>.Instance.character.hammer.hitDuration;
        blockDuration = Singleton<Player>.Instance.character.hammer.blockDuration;
        recoverDuration = Singleton<Player>.Instance.character.hammer.recoverDuration;
        cooldown = Singleton<Player>.Instance.character.hammer.cooldown;
    }

    void OnDestroy()
    {
        killCoroutines();

        LeanTween.cancel(gameObject);
    }

    void OnDisable()
    {
        killCoroutines();
        LeanTween.cancel(gameObject);
    }

    void hit()
    {
        if (!isAnimating && !Singleton<Player>.Instance.isFridgeActive)
        {
            Timing.RunCoroutine(_hit(), guid);
        }
    }

    IEnumerator<float> _hit()
    {
        isAnimating = true;
        block.SetActiveCustom(false);
        attackCollider.gameObject.SetActiveCustom(false);
        shakeTransform.shake(0.125f, 0.0225f, antecipation);
        yield return Timing.WaitForSeconds(antecipation);
        LeanTween.rotateLocal(gameObject, new Vector3(0, 0, 90f), hitDuration).setEaseOutBounce();
        switch (type)
        {
            case ObstacleType.Hammer:
                {
                    if (Singleton<AudioManager>.Instance != null)
                    {
                        Singleton<AudioManager>.Instance.playHammerHit(hitTransform.position);
                    }
                    break;
                }
        }
        float timer = 0;
        // Impact is found by angle rather than by time: the loop waits frame by frame until the
        // tweened rotation reaches 76 of the 90 degrees, adding up the elapsed seconds in timer.
        while (Mathf.Abs(transform.localRotation.eulerAngles.z) < 76)
        {
            yield return 0;
            timer += Time.deltaTime;
        }
        switch (type)
        {
            case ObstacleType.Hammer:
                {
                    Singleton<ParticleManager>.Instance.playHammerImpact(hiPosition.position);
                    Singleton<CameraManager>.Instance.shake();
                    break;
                }
        }
        attackCollider.gameObject.SetActiveCustom(true);
        block.SetActiveCustom(true);
        // Pads the swing out to hitDuration. For example, with hitDuration 0.4 and impact seen at
        // 0.25 s, it waits a further 0.15 s; if impact came later than hitDuration, there is no
        // wait.
        if (timer < hitDuration)
        {
            yield return Timing.WaitForSeconds(hitDuration - timer);
        }
        LeanTween.rotateLocal(gameObject, Vector3.zero, recoverDuration).setEaseOutQuint();
        attackCollider.gameObject.SetActiveCustom(false);
        // The lift tween runs during this wait, so the block stays up for blockDuration after the
        // lift begins. Then recoverDuration and cooldown both pass before a new swing can start.
        yield return Timing.WaitForSeconds(blockDuration);
        block.SetActiveCustom(false);
        yield return Timing.WaitForSeconds(recoverDuration);
        yield return Timing.WaitForSeconds(cooldown);
        isAnimating = false;
    }
}
