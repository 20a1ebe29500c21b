/*
 * Picks a number by priority: scale timer first (3 if scale is above 1, else 4), then armor (2),
 * then fridge timer (1), otherwise 0.
 */
using UnityEngine;

namespace SausageRun.PlayerUtilities
{
	public static class FindPlayerAudioEffect
	{
		public static int Perform(Player player)
		{
			if (player.scaleTimer > 0)
				return player.scale > 1 ? 3 : 4;

			if (player.hasArmor)
				return 2;

			return player.fridgeTimer > 0 ? 1 : 0;
		}
	}
}
