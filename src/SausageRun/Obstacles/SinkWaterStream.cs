/*
 * Holds tuning values for a sink's water stream; GetSubmergedPosition returns the running or the
 * walking submerged height, depending on the flag passed in.
 */
using UnityEngine;

namespace SausageRun.Obstacles
{
	public class SinkWaterStream : MonoBehaviour
	{
		public float BobbingSpeed;
		public float BobbingDelta;

		public float WalkingSubmergedPosition;
		public float RunningSubmergedPosition;
		public float InitialSinkingOffset;

		public Vector3 SinkingVelocity;

		public float GetSubmergedPosition( bool is_running ) {

			return is_running ? RunningSubmergedPosition : WalkingSubmergedPosition;
		
		}
	}

}
