/*
 * Image reference for an offer button icon, with a Visuals sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Data
{
	[Serializable]
	public class OfferButtonIcon
	{
		[Serializable]
		public class Visuals
		{
			public Sprite Image;
		}

		public Image Image;
	}
}
