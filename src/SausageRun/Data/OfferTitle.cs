/*
 * Text display of an offer title, with Visuals holding text and outline colors.
 */
using System;
using SausageRun.Runtime;
using UnityEngine;

namespace SausageRun.Data
{
	[Serializable]
	public class OfferTitle
	{
		[Serializable]
		public class Visuals
		{
			public Color TextColor;
			public Color OutlineColor;
		}

		public TextDisplayPack Display;
	}
}
