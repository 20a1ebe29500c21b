/*
 * Hook obstacle whose Animator idles until the player is within ActivationDistance on the x axis,
 * then fires StartTrigger. The animator is frozen at speed 0 on every frame that the fridge is
 * active.
 */
using FMODUnity;
using UnityEngine;
using SausuageRun.Utilities;
using System.Collections;

namespace SausageRun.Obstacles
{
    public class Hook : ObstacleBase
    {
        public Animator Animator;
        public float ActivationDistance = 20;
        public string StartTrigger = "Start";
        public string AttackTrigger = "Attack";

        public float AnimationSpeed { get; private set; }

        /// <summary>
        /// Animator speed captured in Awake; it is the base for the speed applied on each frame.
        /// </summary>
        private float _original_speed;

        public float AnimationSpeedMod => Singleton<Player>.Instance.isFridgeActive ? 0 : 1;

        public float FinalAnimationSpeed => _original_speed * AnimationSpeedMod;

        public void Update()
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
			// Turning the animator's object off and on restarts its state machine, so a re-enabled
			// hook begins again from its default state.
			Animator.gameObject.SetActive(false);
			Animator.gameObject.SetActive(true);
			StartCoroutine(PerformIdle());
		}

		private IEnumerator PerformIdle()
		{
			Debug.Log("Hook::Performing Idle");
			// The distance is signed: once the player is level with or past the hook, it becomes
			// zero or negative and the wait ends.
			var distance = transform.position.x - Singleton<Player>.Instance.transform.position.x;
			while (distance > CalculateActivationDistance())
			{
				yield return 0;
				distance = (transform.position.x) - (Singleton<Player>.Instance.transform.position.x);
			}
			Debug.Log("Hook::Idle Complete");
            Animator.SetTrigger(StartTrigger);
            AnimationSpeed *= Singleton<Player>.Instance.IsRunning ? 1 : 1.5f;
		}

        private float CalculateActivationDistance()
        {
            return ActivationDistance;
		}
    }
}
