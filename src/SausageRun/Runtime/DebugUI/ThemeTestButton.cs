/*
 * Each click steps the GameManager's theme modifier to the next ThemeType value, wrapping at the
 * end, and writes "Theme " plus that value into the button's child Text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime.DebugUI
{
	public class ThemeTestButton : MonoBehaviour
	{
		public ThemeType Type = ThemeType.None;

		public void Start()
		{
			GetComponent<Button>().onClick.AddListener(HandleClick);
		}

		private void HandleClick()
		{
			SetThemeTestMod(this);
		}

		public void SetThemeTestMod(ThemeTestButton sender)
		{
			Type = FindNextThemeType();

			Singleton<GameManager>.Instance.themeModifier = Type;

			sender.GetComponentInChildren<Text>(true).text = "Theme " + Type;
		}

		private ThemeType FindNextThemeType()
		{
			var array = Enum.GetValues(typeof(ThemeType));
			var themeTypes = new List<ThemeType>();
			foreach (var value in array)
			{
				themeTypes.Add((ThemeType) value);
			}

			var curr = (int)Type;
			// The current value's integer plus one, modulo the value count, indexes the list of
			// values, so this steps in order when the values run 0 to n-1; with three values, 2
			// wraps to 0.
			var next = (curr + 1) % themeTypes.Count;
			return themeTypes[next];
		}
	}
}
