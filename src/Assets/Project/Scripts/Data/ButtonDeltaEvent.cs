/*
 * Serializable record of a UI button with a location and a name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Project.Scripts.Data
{
	[Serializable]
	public class ButtonDeltaEvent
	{
		public Button Sender;
		public string Location;
		public string Name;
	}
}
