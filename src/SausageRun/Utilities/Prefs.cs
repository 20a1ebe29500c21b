/*
 * Wraps PlayerPrefs. Every setter except SetTimeSpan also calls PlayerPrefs.Save, so the value is
 * flushed at once.
 */
using System;
using UnityEngine;

namespace SausageRun.Utilities
{
	public static class Prefs
	{
		public static void SetTimeSpan(string key, TimeSpan time)
		{
			PlayerPrefs.SetString(key, time.ToString());
		}

		public static void SetTimeUtc(string key, DateTime time)
		{
			// The time is stored as the decimal string of its file time, a count of 100-nanosecond
			// ticks in UTC.
			PlayerPrefs.SetString(key, time.ToFileTimeUtc().ToString());
			PlayerPrefs.Save();
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
			PlayerPrefs.Save();
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}

		public static int GetInt(string key, int def_value)
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : def_value;
		}

		public static void SetBoolean(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
			PlayerPrefs.Save();
		}

		public static bool GetBoolean(string key)
		{
			// A missing key reads as true, and any stored int other than 1 reads as false.
			return !PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) == 1;
		}
	}
}
