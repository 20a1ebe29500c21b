/*
 * Serializable Image references for a coin offer button. The nested Visuals holds one color for
 * each of those images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Data
{
	[Serializable]
	public class OfferButtonCoin
	{
		[Serializable]
		public class Visuals
		{
			public Color BackgroundColor;
			public Color BackgroundShineColor;
			public Color FrameColor;
			public Color FrameOutlineColor;
			public Color ShadowColor;
		}

		public Image Background;
		public Image BackgroundShine;
		public Image Frame;
		public Image FrameOutline;
		public Image Shadow;
	}
}
