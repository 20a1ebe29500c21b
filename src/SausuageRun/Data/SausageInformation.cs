/*
 * Serializable per-sausage stats: cost, walk and run speed limits defaulting to 30 and 80,
 * starting items and immunities.
 */
using SausageRun.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SausuageRun.Data
{
	[Serializable]
	public class SausageInformation
	{
		public SausageType Type;
		public GameText DisplayName;
		public GameText Description;
		public int Cost;
		public float WalkSpeedMax = 30.0f;
		public float RunSpeedMax = 80.0f;
		public bool HideSausageIcon;
		public bool StartWithBun;
		public bool StartWithBoots;
		public List<SausageImmunity> ImmunityList;

		/// <summary>
		/// For example, the English name "Hot Dog" gives the key "player_hot dog". Spaces are kept.
		/// </summary>
		public string GenerateKey()
		{
			return "player_" + DisplayName.English.ToLower();
		}
	}
}
