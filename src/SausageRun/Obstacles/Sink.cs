/*
 * Water hazard that pulls the player down while they walk through its trigger and raises them back
 * toward their original height while they run; both effects and its animation pause while the
 * fridge is active. Trigger-stay stamps and FixedUpdate together detect when the player leaves the
 * water, then clear OnWater and restore the player's y. On enable, a coroutine chain waits until
 * the player comes within ActivationDistance, then cycles the tap between open and stopped.
 */
using UnityEngine;
using System.Collections;

using SausageRun.Data;
using MovementEffects;

namespace SausageRun.Obstacles
{

	public class Sink : ObstacleBase
	{
		public Animator Animator;
		private float _original_speed;

		public string TapOpenTrigger = "TapOpen";
		public string TapStopTrigger = "TapStop";
		public float ActivationDistance = 20f;
		public float TapLoopTime = 1.0f;
		public float TapStopTime = 1.0f;
		public AnimationBoolean TapStopFinished;

		/// <summary>
		/// Zero while the fridge is active, which freezes the animator through Update.
		/// </summary>
		public float AnimationSpeedMod => Singleton<Player>.Instance.isFridgeActive ? 0f : 1f;
		public float FinalAnimationSpeed => _original_speed * AnimationSpeedMod;

		/// <summary>
		/// Trigger-stay presence is tracked by frame stamps. FixedUpdate resets the player one step
		/// after the last stay was seen; no stay is seen before the first step.
		/// </summary>
		private int mFrameCounter = 1;
		private int mLastFrameOnTriggerStayReceived = -1;

		public float SinkRate;

		public Player Player { get { return Singleton<Player>.Instance; } }

		public void OnTriggerStay2D(Collider2D other) {

			if ( !CheckValidPlayer( other ) ) {
				return;
			}

			if( !Player.isFridgeActive ) {
				if( Player.IsRunning )
					PerformLift();
				else
					PerformSink();
			}

			// Sinking and lifting apply to any live Player-tagged collider, but only one carrying
			// WalkOnSinkTag stamps the stay and sets OnWater.
			if(other.gameObject.GetComponent<WalkOnSinkTag>() == null)
			{
				return;
			}

			mLastFrameOnTriggerStayReceived = mFrameCounter;
			Player.OnWater = true;

		}

		void FixedUpdate() {

			// For example, a stay stamped 7 is seen here while the counter is still 7 and is
			// skipped; if the next step has no stay, the counter is 8 and the reset runs.
			if ( Player.isAlive && mLastFrameOnTriggerStayReceived == mFrameCounter - 1 ) {
				Player.OnWater = false;
				var playerPos = Player.transform.position;
				playerPos.y = Player.OriginalY;
				Player.transform.position = playerPos;
			}

			mFrameCounter++;
		}

		void Update()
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
			// Turning the animator's object off and on resets its state before the tap cycle
			// restarts.
			Animator.gameObject.SetActive( false );
			Animator.gameObject.SetActive( true );
			StartCoroutine( WaitForSausage() );
		}


		IEnumerator WaitForSausage()
		{
			yield return 0;
			yield return StartCoroutine( WaitDistance(ActivationDistance) );
			Animator.SetTrigger( TapOpenTrigger );
			StartCoroutine( LoopTap() );

		}

		IEnumerator LoopTap()
		{
			yield return new WaitForSeconds( TapLoopTime );
			Animator.SetTrigger( TapStopTrigger );

			// The tap reopens only after TapStopFinished turns true; each cycle then starts a
			// fresh LoopTap.
			while( !TapStopFinished ) {
				yield return 0;
			}

			yield return new WaitForSeconds( TapStopTime );
			Animator.SetTrigger( TapOpenTrigger );
			StartCoroutine( LoopTap() );
		}

		IEnumerator WaitDistance( float target )
		{
			float distance = float.MaxValue;

			// distance starts at MaxValue, so at least one frame is waited; the loop also ends
			// once the player has passed, because the difference turns negative.
			while( distance > target ) {
				yield return 0;
				distance = transform.position.x - Singleton<Player>.Instance.transform.position.x;
			}
		}

		void PerformLift() {

			Vector3 playerPos = Player.transform.position;

			// Rises at 75% of SinkRate, capped at OriginalY; for example, SinkRate 4 and a 0.02 s
			// step lift the player by 0.06.
			playerPos += new Vector3( 0f, SinkRate * Time.deltaTime * 0.75f, 0f );
			playerPos.y = playerPos.y > Player.OriginalY ? Player.OriginalY : playerPos.y;

			Player.transform.position = playerPos;
		}

		void PerformSink() {

			Transform playerTransform = Singleton<Player>.Instance.transform;
			Vector3 playerPos = playerTransform.position;
			playerPos -= new Vector3( 0f, SinkRate * Time.deltaTime, 0f );
			playerPos.y = Mathf.Max( playerPos.y, -10f );
			playerTransform.position = playerPos;

		}

		bool CheckValidPlayer( Collider2D other ) {

			if ( !Player.isAlive ) {
				return false;
			}

			return other.tag == "Player";

		}

	}
}
