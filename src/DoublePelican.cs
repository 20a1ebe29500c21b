/*
 * Drives an obstacle made of two PelicanRoot pieces, tuned from the player character's
 * doubleGuillotine settings each time it is enabled. While the player is within the activation
 * distance, Update asks the first root to hit on every frame. It asks the second root only after
 * waitTimer, seeded from the offset setting, has counted down, so the second strike trails the
 * first.
 */
using FMODUnity;
using MovementEffects;
using UnityEngine;

public class DoublePelican : ObstacleBase
{
    public PelicanRoot RootObj1;
    public PelicanRoot RootObj2;

    float size;
    /// <summary>
    /// Seconds left before the second root may start hitting. It counts down only on frames when
    /// the player is in range, and only OnEnable resets it.
    /// </summary>
    float waitTimer;
    float antecipation;
    float hitDuration;
    float blockDuration;
    float recoverDuration;
    float cooldown;

    void Update()
    {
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
        }
    }

    void OnEnable()
    {
        killCoroutines();
        distanceToActivate = Singleton<Player>.Instance.character.doubleGuillotine.distanceToActivate;
        antecipation = Singleton<Player>.Instance.character.doubleGuillotine.antecipation;
        hitDuration = Singleton<Player>.Instance.character.doubleGuillotine.hitDuration;
        blockDuration = Singleton<Player>.Instance.character.doubleGuillotine.blockDuration;
        recoverDuration = Singleton<Player>.Instance.character.doubleGuillotine.recoverDuration;
        cooldown = Singleton<Player>.Instance.character.doubleGuillotine.cooldown;
        size = Singleton<Player>.Instance.character.doubleGuillotine.height;
        waitTimer = Singleton<Player>.Instance.character.doubleGuillotine.offset;
    }

    void OnDisable()
    {
        killCoroutines();
    }

    void OnDestroy()
    {
        // Both roots are told to stop before this obstacle's own coroutines end.
        RootObj1.kill();
        RootObj2.kill();
        killCoroutines();
    }

    void hit01()
    {
        RootObj1.hit();
    }

    void hit02()
    {
        RootObj2.hit();
    }

}
