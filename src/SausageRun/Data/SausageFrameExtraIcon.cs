/*
 * Pairs normal and locked icon objects with the sausage types they belong to. Get(true) returns
 * NormalIcon and Get(false) returns LockedIcon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SausageRun.Data
{
	[Serializable]
	public class SausageFrameExtraIcon
	{
		public GameObject NormalIcon;
		public GameObject LockedIcon;
		public List<SausageType> SausageRefs;

		public GameObject Get(bool available)
		{
			return available ? NormalIcon : LockedIcon;
		}
	}
}
