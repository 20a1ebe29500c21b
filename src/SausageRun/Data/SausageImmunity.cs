/*
 * Obstacle type paired with a sound clip, listed in SausageInformation.ImmunityList.
 */
using System;
using UnityEngine;
using SausageRun;

namespace SausageRun.Data
{
	[Serializable]
	public class SausageImmunity
	{
		public ObstacleType Obstacle;
		public AudioClip SoundEffect;
	}
}
