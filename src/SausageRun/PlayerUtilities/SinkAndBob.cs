/*
 * Sinks a dead player into a sink water stream, then hands over to BobInSink. The SinkWaterStream
 * comes from the attack's own object. The player is shifted once by InitialSinkingOffset, then
 * eased each frame toward the stream's x and moved by SinkingVelocity.y until reaching the
 * submerged height or being revived. The loop only ends for a dead player when y falls to the
 * target, so SinkingVelocity.y needs to be negative. BobInSink then runs with a horizontal drift
 * limit of 1.5 under the player's guid.
 */
using MovementEffects;
using SausageRun.Obstacles;
using System.Collections.Generic;
using UnityEngine;

namespace SausageRun.PlayerUtilities
{
	public static class SinkAndBob
	{
		public static IEnumerator<float> Perform(ObstacleAttack attack)
		{
			// centralize player
			SinkWaterStream water_stream = attack.GetComponent<SinkWaterStream>();
			float water_stream_x = water_stream.transform.position.x;

			Player player = Singleton<Player>.Instance;
			Transform transform = player.transform;

			transform.position += new Vector3(0, water_stream.InitialSinkingOffset, 0);
			Vector3 velocity = water_stream.SinkingVelocity;
			float sink_target = water_stream.GetSubmergedPosition(player.IsRunning);
			while (!player.isAlive && transform.position.y > sink_target)
			{
				Vector3 player_position = transform.position;
				// The lerp factor is deltaTime times velocity.x, so velocity.x sets how quickly x
				// closes in on the stream.
				player_position.x = Mathf.Lerp(player_position.x, water_stream_x, Time.deltaTime * velocity.x);
				player_position.y += velocity.y * Time.deltaTime;
				transform.position = player_position;
				yield return 0;
			}

			// A revived player is left where the loop stopped.
			if (player.isAlive)
				yield break;

			// Snaps to the exact target, since the last frame may overshoot.
			transform.SetPositionY(sink_target);

			Timing.RunCoroutine(BobInSink.Perform(water_stream, 1.5f), player.guid);
		}
	}

	public static class SinkExtensions
	{
		/// <summary>
		/// Returns the transform so calls can be chained.
		/// </summary>
		public static Transform SetPositionY(this Transform transform, float value)
		{
			var pos = transform.position;
			pos.y = value;
			transform.position = pos;
			return transform;
		}
	}
}
