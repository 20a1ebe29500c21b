/*
 * Runs an obstacle with two burners that share their timings but run separate cycles. Each burner
 * has its own fire, particles, light sprite, sound loop and animating flag. While the player is in
 * range, the first burner starts at once and the second starts only after waitTimer has counted
 * down; waitTimer is the offset from the character's doubleBurner settings. Each cycle shows the
 * warning sprite for antecipation, burns for activeDuration, then waits out cooldown before its
 * flag clears. The second sound loop sits at sprite2's position, so the two burners are heard from
 * different places.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using DarkTonic.CoreGameKit;

public class DoubleBurner : ObstacleBase
{
    #region members

    // fire 01
    public GameObject fire1;

    // fire 02
    public GameObject fire2;

    // light spirtes
    public Sprite[] lightSprites;

    // light sprite
    public SpriteRenderer sprite1;

    // light sprite
    public SpriteRenderer sprite2;

    // fire particles
    public ParticleSystem fireParticles1;

    // feuer particles
    public ParticleSystem fireParticles2;

    // is first animating
    bool isAnimating1;

    // is second animating
    bool isAnimating2;

    /// <summary>
    /// how much i should wait until it burns
    /// </summary>
    float antecipation;

    /// <summary>
    /// how much the should be lit
    /// </summary>
    float activeDuration;

    /// <summary>
    /// cooldown before it lights
    /// </summary>
    float cooldown;

    /// <summary>
    /// difference between burn 01 and burn 02
    /// </summary>
    float waitTimer;

    /// <summary>
    /// Both loops are created once per object and only for the DoubleBurner type. They are stopped
    /// on disable and released on destroy.
    /// </summary>
    FMOD.Studio.EventInstance audioLoop1;
    FMOD.Studio.EventInstance audioLoop2;
    #endregion

    #region Unity

    void Update()
    {
        if (Vector3.Distance(transform.position, Player.Instance.transform.position) < distanceToActivate)
        {
            if (audioLoop1 != null)
            {
                audioLoop1.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
            }

            if (audioLoop2 != null)
            {
                audioLoop2.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(sprite2.transform.position));
            }

            //reihenfolgen müssen sichergestellt werden 
            hit01();

            // waitTimer only counts down on frames spent in range, so the delay is measured in
            // in-range time. With an offset of 0.5, the second burner starts about 0.5 seconds
            // after the player first comes into range. Once waitTimer reaches zero it is not reset
            // until the next enable, and from then on hit02 is tried on every frame in range.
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

    /// <summary>
    /// Every enable resets both burners to idle and reloads the offset, so the stagger applies
    /// again each time the object becomes active.
    /// </summary>
    void OnEnable()
    {
        fireParticles1.setEmissionState(false);
        isAnimating1 = false;

        fireParticles2.setEmissionState(false);
        isAnimating2 = false;

        killCoroutines();
        fire1.SetActiveCustom(false);
        fire2.SetActiveCustom(false);

        //get data
        distanceToActivate = Player.Instance.character.doubleBurner.distanceToActivate;
        antecipation = Player.Instance.character.doubleBurner.antecipation;
        activeDuration = Player.Instance.character.doubleBurner.activeDuration;
        cooldown = Player.Instance.character.doubleBurner.cooldown;
        waitTimer = Player.Instance.character.doubleBurner.offset;

        // set the first light
        sprite1.sprite = lightSprites[0];
        sprite2.sprite = lightSprites[0];


        if (audioLoop1 == null)
        {
            switch (type)
            {
                case ObstacleType.DoubleBurner:
                    {
                        if (AudioManager.Instance != null)
                        {
                            audioLoop1 = AudioManager.Instance.createBurnerLoop(transform);
                        }
                        break;
                    }
                default:
                    {
                        // nothing
                        break;
                    }
            }
        }

        // Built the same way as the first loop, but attached to sprite2's transform.
        if (audioLoop2 == null)
        {
            switch (type)
            {
                case ObstacleType.DoubleBurner:
                    {
                        if (AudioManager.Instance != null)
                        {
                            audioLoop2 = AudioManager.Instance.createBurnerLoop(sprite2.transform);
                        }
                        break;
                    }
                default:
                    {
                        // nothing
                        break;
                    }
            }
        }
    }

    void OnDisable()
    {
        fireParticles1.setEmissionState(false);
        fireParticles2.setEmissionState(false);
        isAnimating1 = false;
        isAnimating2 = false;
        killCoroutines();

        if (audioLoop1 != null)
        {
            // Only stopped, so the instance can be started again after the next enable.
            audioLoop1.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        if (audioLoop2 != null)
        {
            audioLoop2.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    void OnDestroy()
    {
        fireParticles1.setEmissionState(false);
        fireParticles2.setEmissionState(false);
        isAnimating1 = false;
        isAnimating2 = false;
        killCoroutines();

        if (audioLoop1 != null)
        {
            audioLoop1.release();
        }

        if (audioLoop2 != null)
        {
            audioLoop2.release();
        }
    }

    #endregion

    #region Methods

    //reihenfolgen müssen sichergestellt werden 
    void hit01()
    {
        // Each burner has its own flag, so one burner being mid-cycle never blocks the other.
        if (isAnimating1 == false)
        {
            if (!Player.Instance.isFridgeActive)
            {
                Timing.RunCoroutine(_hit01(), guid);
            }
        }
    }

    /// <summary>
    /// Same steps as the second burner's cycle, using the first burner's parts. With equal timings
    /// the two keep roughly the stagger set by the offset for as long as the player stays in range.
    /// </summary>
    IEnumerator<float> _hit01()
    {
        isAnimating1 = true;

        fire1.SetActiveCustom(false);
        sprite1.sprite = lightSprites[1];

        // antecipation wait
        yield return Timing.WaitForSeconds(antecipation);

        // set first fire
        fire1.SetActiveCustom(true);
        fireParticles1.setEmissionState(true);

        if (audioLoop1 != null)
        {
            // The first loop is placed at the object's own position before it starts.
            audioLoop1.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
            audioLoop1.start();
        }

        // wait until first ends firing
        yield return Timing.WaitForSeconds(activeDuration);

        if (audioLoop1 != null)
        {
            audioLoop1.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        // unset first fire
        fire1.SetActiveCustom(false);
        fireParticles1.setEmissionState(false);

        sprite1.sprite = lightSprites[0];


        // wait to fire again
        yield return Timing.WaitForSeconds(cooldown);

        // is firing again
        isAnimating1 = false;
    }

    //reihenfolgen müssen sichergestellt werden 
    void hit02()
    {
        if (isAnimating2 == false)
        {
            // As with the first burner, no new cycle starts while the fridge effect is active.
            if (!Player.Instance.isFridgeActive)
            {
                Timing.RunCoroutine(_hit02(), guid);
            }
        }

    }

    IEnumerator<float> _hit02()
    {
        isAnimating2 = true;

        fire2.SetActiveCustom(false);
        sprite2.sprite = lightSprites[1];

        // antecipation wait
        yield return Timing.WaitForSeconds(antecipation);

        // set second fire
        fire2.SetActiveCustom(true);
        fireParticles2.setEmissionState(true);

        if (audioLoop2 != null)
        {
            // Moves the loop to the second burner's position before starting it.
            audioLoop2.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(sprite2.transform.position));
            audioLoop2.start();
        }

        // wait to unset the second fire
        yield return Timing.WaitForSeconds(activeDuration);

        if (audioLoop2 != null)
        {
            audioLoop2.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        // unset second fire
        fire2.SetActiveCustom(false);
        fireParticles2.setEmissionState(false);

        // Returns to the idle light sprite, which stays shown while the cooldown runs.
        sprite2.sprite = lightSprites[0];

        // wait to fire the second again
        yield return Timing.WaitForSeconds(cooldown);

        // second is ready to fire again
        isAnimating2 = false;
    }
    #endregion
}
