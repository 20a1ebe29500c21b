/*
 * Prefix and time text displays of an offer timer. Visuals holds the localized prefix and its
 * color.
 */
using System;
using SausageRun.Runtime;

namespace SausageRun.Data
{
	[Serializable]
	public class OfferPopupTimer
	{
		[Serializable]
		public class Visuals
		{
			public GameText Prefix;
			public UnityEngine.Color PrefixColor;
		}

		public TextDisplayPack Prefix;
		public TextDisplayPack Time;
	}
}
