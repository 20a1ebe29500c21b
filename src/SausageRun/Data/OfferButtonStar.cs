/*
 * Background and foreground Images of an offer star, with a Visuals color for each.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Data
{
	[Serializable]
	public class OfferButtonStar
	{
		[Serializable]
		public class Visuals
		{
			public Color BackgroundColor;
			public Color ForegroundColor;
		}

		public Image Background;
		public Image Foreground;
	}
}
