/*
 * Image and text display of an offer popup icon. Visuals holds its sprite, localized text and text
 * color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SausageRun.Runtime;

namespace SausageRun.Data
{
	[Serializable]
	public class OfferPopupIcon
	{
		[Serializable]
		public class Visuals
		{
			public Sprite Image;
			public GameText Text;
			public Color TextColor;
		}

		public Image Image;
		public TextDisplayPack Text;
	}
}
