/*
 * Runs an Animator-driven pop-up attacker that reacts to how far the player is to its left along
 * X. On enable it restarts the Animator and starts a chain of coroutines: it waits for the player
 * to come within DistanceToPop, fires the pop trigger and sound, then waits for a speed-dependent
 * distance before firing the hit trigger. If PerformSecondHit is set, a second hit follows after
 * AttackDelay. Every frame, the Animator speed is set to its starting speed, or to zero while the
 * fridge is active.
 */
using UnityEngine;
using System.Collections;

namespace SausageRun.Obstacles
{
	public class Cat : ObstacleBase
	{
		public Animator Animator;
		public string PopTrigger = "pop";
		public string HitTrigger = "hit";
		public string SecondHitTrigger = "hit_again";

		public float DistanceToPop;
		public float DistanceToStartHit;
		public float DistanceToStartHitMod = 4f;
		public float AttackDelay = 2;
		private float _original_speed;
		public AudioClip PopAudio;
		public AudioClip AttackAudio;
		public AudioClip HitAudio;
		public bool PerformSecondHit;

		public float AnimationSpeed { get; private set; }

		public float AnimationSpeedMod {
			get {
				if (Singleton<Player>.Instance.isFridgeActive) {
					return 0;
				} else {
					return 1;
				}

			}
		}

		public float FinalAnimationSpeed => _original_speed * AnimationSpeedMod;

		public void Update ()
		{
			Animator.speed = FinalAnimationSpeed;
		}

		public void Awake()
		{
			base.Awake();
			_original_speed = Animator.speed;
		}


		public void OnEnable()
		{
			StopAllCoroutines();
			AnimationSpeed = _original_speed;
			Animator.gameObject.SetActive(false);
			// Switching the Animator's object off and on resets its state, so each enable starts
			// the animation from the beginning.
			Animator.gameObject.SetActive(true);
			StartCoroutine(WaitForSausage());
		}

		IEnumerator WaitForSausage()
		{
			// Waits one frame before the first distance check.
			yield return null;
			yield return StartCoroutine(WaitDistance(DistanceToPop));
			Animator.SetTrigger(PopTrigger);
			Singleton<AudioManager>.Instance.PlaySound(PopAudio);
			StartCoroutine(WaitToHit());
		}


		IEnumerator WaitToHit ()
		{
			yield return StartCoroutine(WaitDistanceToStartHit());
			Animator.SetTrigger(HitTrigger);
			Singleton<AudioManager>.Instance.PlaySound(AttackAudio);

			yield return new WaitForSeconds(AttackDelay);
			if (!PerformSecondHit)
				yield break;

			Animator.SetTrigger(SecondHitTrigger);
			Singleton<AudioManager>.Instance.PlaySound(AttackAudio);
		}

		IEnumerator WaitDistanceToStartHit ()
		{

			float distance = float.MaxValue;
			// Distance is the cat's X minus the player's X, so it shrinks as the player approaches
			// and turns negative once the player is past; the threshold is recalculated each frame
			// as the player's speed changes.
			while (distance > CalculateDistanceToStartHit())
			{	
				yield return null;
				distance = transform.position.x - Singleton<Player>.Instance.transform.position.x;
			}
		}

		IEnumerator WaitDistance (float target)
		{
			float distance = float.MaxValue;
			while (distance > target)
			{	
				yield return null;
				distance = transform.position.x - Singleton<Player>.Instance.transform.position.x;
			}
		}

		float CalculateDistanceToStartHit ()
		{
			Player p = Singleton<Player>.Instance;
			float max_speed = p.WalkSpeedMax;
			float current_speed = p.velocity;
			// The ratio is capped at 1. DistanceToStartHit 3, mod 4 and the player at half of
			// WalkSpeedMax give 3 + 4 × 0.5 = 5; at or above max speed the result is 7.
			float ratio = (current_speed / max_speed);
			ratio = ratio > 1? 1: ratio;
			return DistanceToStartHit + DistanceToStartHitMod * ratio;
		}

	}
}
