/*
 * Once the player dies in a sink, bobs the player up and down and drifts them slightly left until
 * they are alive again. Perform(attack) finds the SinkWaterStream among the obstacle's children,
 * inactive ones included, and starts the coroutine tagged with the player's guid.
 */
using MovementEffects;
using SausageRun.Obstacles;
using System.Collections.Generic;
using UnityEngine;

namespace SausageRun.PlayerUtilities
{
	public static class BobInSink
	{
		public static void Perform(ObstacleAttack attack)
		{
			ObstacleBase obstacle = attack.obstacle;
			SinkWaterStream water = obstacle.GetComponentInChildren<SinkWaterStream>(true);

			Timing.RunCoroutine(Perform(water, 0.5f), Singleton<Player>.Instance.guid);
		}

		public static IEnumerator<float> Perform(SinkWaterStream water, float delta_x)
		{
			float speed = water.BobbingSpeed;
			float max_delta = water.BobbingDelta;

			Player player = Singleton<Player>.Instance;
			Transform transform = player.transform;

			int direction = 1;
			Vector2 delta = new Vector2(0, 0);
			// The loop yields before moving, so the first step happens one frame after the start
			// and stops as soon as isAlive turns true.
			while (!player.isAlive)
			{
				yield return 0;

				Vector2 velocity = new Vector2(-Time.deltaTime * 0.1f, Time.deltaTime * direction * speed); // just move player into sink
				delta += velocity;

				Vector3 position = transform.position;

				// Drift left at 0.1 units per second continues only until the total horizontal
				// offset reaches delta_x.
				if (Mathf.Abs(delta.x) < delta_x)
					position.x += velocity.x;

				position.y += velocity.y;
				transform.position = position;

				// delta.y resets at each turn, so each leg travels BobbingDelta. The player goes
				// up BobbingDelta, then back down to roughly the start height, and repeats.
				if (Mathf.Abs(delta.y) < max_delta)
					continue;

				direction = -direction;
				delta.y = 0;
			}
		}
	}
}
