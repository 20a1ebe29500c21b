/*
 * Runs a single burner obstacle through a repeating cycle while the player is within activation
 * range. In each cycle a warning light sprite shows, then the fire and particles burn for a set
 * time, then everything switches off while a cooldown runs. The range and timings are copied from
 * the player's character settings on every enable. Each cycle is a coroutine tagged with guid, and
 * the isAnimating flag keeps a new cycle from starting until the cooldown ends.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using DarkTonic.CoreGameKit;

public class Burner : ObstacleBase
{
    #region members

    // fire
    public GameObject fire;

    // light spirtes
    public Sprite[] lightSprites;

    // light sprite
    public SpriteRenderer sprite;

    // fire particles
    public ParticleSystem fireParticles;

    // burning check
    bool isAnimating;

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

    // burner sound loop
    FMOD.Studio.EventInstance audioLoop;
    #endregion

    #region Unity

    void Update()
    {
        // The loop's 3D position is refreshed on every frame in range, and hit starts a cycle only
        // when none is running.
        if (Vector3.Distance(transform.position, Player.Instance.transform.position) < distanceToActivate)
        {
            if (audioLoop != null)
            {
                audioLoop.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
            }

            hit();
        }
    }

    /// <summary>
    /// Resets to idle on every enable, so an obstacle that is enabled again starts unlit with no
    /// cycle running.
    /// </summary>
    void OnEnable()
    {
        fireParticles.setEmissionState(false);
        isAnimating = false;
        killCoroutines();
        fire.SetActiveCustom(false);

        // get data
        distanceToActivate = Player.Instance.character.burner.distanceToActivate;
        antecipation = Player.Instance.character.burner.antecipation;
        activeDuration = Player.Instance.character.burner.activeDuration;
        cooldown = Player.Instance.character.burner.cooldown;

        // set the first light
        sprite.sprite = lightSprites[0];

        // The sound loop is created once per object and only for the Burner type, and it is kept
        // across enables.
        if (audioLoop == null)
        {
            switch (type)
            {
                case ObstacleType.Burner:
                    {
                        if (AudioManager.Instance != null)
                        {
                            audioLoop = AudioManager.Instance.createBurnerLoop(transform);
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
        fireParticles.setEmissionState(false);
        isAnimating = false;
        killCoroutines();

        if (audioLoop != null)
        {
            // Only stopped here, not released, because the same instance is started again after
            // the next enable. OnDestroy releases it.
            audioLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    void OnDestroy()
    {
        fireParticles.setEmissionState(false);
        isAnimating = false;
        killCoroutines();

        if (audioLoop != null)
        {
            audioLoop.release();
        }
    }

    #endregion

    #region Methods

    void hit()
    {
        if (isAnimating == false)
        {
            // No new cycle starts while the fridge effect is active, but a cycle already running
            // continues.
            if (!Player.Instance.isFridgeActive)
            {
                Timing.RunCoroutine(_hit(), guid);
            }
        }
    }

    /// <summary>
    /// One full cycle lasts antecipation + activeDuration + cooldown. For example, 0.5 + 1 + 2
    /// gives 3.5 seconds before another cycle can begin.
    /// </summary>
    IEnumerator<float> _hit()
    {
        isAnimating = true;

        fire.SetActiveCustom(false);
        sprite.sprite = lightSprites[1];

        // wait
        yield return Timing.WaitForSeconds(antecipation);

        // set fire
        fire.SetActiveCustom(true);
        fireParticles.setEmissionState(true);

        if (audioLoop != null)
        {
            audioLoop.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
            audioLoop.start();
        }

        // has fired wait
        yield return Timing.WaitForSeconds(activeDuration);

        // end loop
        if (audioLoop != null)
        {
            audioLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        // extinguish light
        fire.SetActiveCustom(false);
        fireParticles.setEmissionState(false);
        sprite.sprite = lightSprites[0];

        // wait to fire again
        yield return Timing.WaitForSeconds(cooldown);

        // reset animating
        isAnimating = false;
    }
    #endregion
}
