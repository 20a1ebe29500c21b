/*
 * Base for timed obstacles, holding the activation distance and anticipation time that subclasses
 * set on enable and read when deciding to strike. Both getters recompute on every read: the
 * distance grows with player speed, and the anticipation is randomised in cheat mode.
 */
using System;
using FMOD.Studio;
using FMODUnity;
using MovementEffects;
using UnityEngine;

public class ObstacleBase : BaseBehavior
{
    public ObstacleType type;
    private float _anticipation;
    private float _distance_to_activate;
    public float DistanceMod = 10;

    public float distanceToActivate
    {
        get
        {
            return CalculateActivateDistance();

        }
        set { _distance_to_activate = value; }
    }

	public float antecipation {

		get {

            return CalculateAnticipation();
		}

		set { _anticipation = value; }
	}

	public void kill()
	{
		killCoroutines();
		LeanTween.cancel(gameObject);
    }
    private float CalculateAnticipation()
    {
        if (Singleton<Player>.Instance.UseCheatMod)
        {
            // Gives a new random value on each read; for example, an anticipation of 1.0 gives a
            // value between 0.3 and 0.75.
            return UnityEngine.Random.Range(0.3f, _anticipation * 0.75f);
        }
        else
        {
            return _anticipation;
        }
    }

    private float CalculateActivateDistance()
    {
        // For example, a base of 12 with DistanceMod 10 and speed 6 of a maximum 8 gives a
        // fraction of 0.75, so 12 + 7.5 = 19.5.
        float speedFraction = Singleton<Player>.Instance.WalkSpeedCurrent / Singleton<Player>.Instance.WalkSpeedMax;
        float extra_distance = DistanceMod * speedFraction;
        return _distance_to_activate + extra_distance;
    }
}
