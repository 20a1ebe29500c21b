/*
 * Holds one string per supported language and returns the one for a requested language, or for the
 * language currently set on GameplayUI.
 */
using System;
using SausageRun.Data;

namespace SausageRun.Data
{
	[Serializable]
	public class GameText
	{
		public string English;
		public string Japanese;
		public string Korean;

		/// <summary>
		/// The other languages are set to empty strings, so Get returns "" for them and does not
		/// fall back to English.
		/// </summary>
		public static GameText FromEnglish(string english)
		{
			return new GameText()
			{
				English = english,
				Japanese = string.Empty,
				Korean = string.Empty
			};
		}

		public string GetCurrent()
		{
			return Get(Singleton<GameplayUI>.Instance.Language);
		}

		public string Get(LanguageType language)
		{
			switch (language)
			{
				case LanguageType.English: return English;
				case LanguageType.Japanese: return Japanese;
				case LanguageType.Korean: return Korean;
				// Any language value outside the three cases throws instead of returning a
				// default.
				default: throw new NotImplementedException("unknown language requested for game text::" + language);
			}
		}
	}
}
