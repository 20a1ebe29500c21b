/*
 * Keeps achievement-skin markers in PlayerPrefs. Each skin has an unlocked flag under
 * "skinUnlocked_" plus its enum name, and one shared unseenAchievementSkinAvailable flag drives
 * the skin shop exclamation on MainMenu. The getters write 0 for a missing key before reading, so
 * an absent key reads as false and is then stored.
 */
using UnityEngine;

namespace Assets.Project.Scripts.Utils
{
	public static class ShopAchievementMarker
	{
		public static bool GetSkinUnlockedNow(SkinType skin)
		{
			string key = GetAchievementSkinUnlockedKey(skin);

			if (!PlayerPrefs.HasKey(key))
				PlayerPrefs.SetInt(key, 0);

			return PlayerPrefs.GetInt(key) == 1;
		}

		public static void SetSkinUnlockedNow(SkinType skin)
		{
			string key = GetAchievementSkinUnlockedKey(skin);
			PlayerPrefs.SetInt(key, 1);
		}

		public static void ResetSkinUnlocked()
		{
			// Clears only the skins listed by StringHelper.GetAchievementSkins and leaves the
			// shared flag unchanged.
			var skins = StringHelper.GetAchievementSkins();
			foreach (var skin in skins)
			{
				string key = GetAchievementSkinUnlockedKey(skin.Skin);
				PlayerPrefs.SetInt(key, 0);
			}
		}

		static string GetAchievementSkinUnlockedKey(SkinType skin)
		{
			return "skinUnlocked_" + skin;
		}

		public static bool Activate(MainMenu menu)
		{
			bool value = ShouldBeActive();
			menu.SkinShopExclamation.SetActive(value);

			return value;
		}

		/// <summary>
		/// Hides the exclamation and clears the shared flag, so later Activate calls keep it hidden
		/// until Set(true).
		/// </summary>
		public static void Deactivate(MainMenu menu)
		{
			menu.SkinShopExclamation.SetActive(false);
			Set(false);
		}

		public static bool ShouldBeActive()
		{
			if (!HasKey())
			{
				Set(false);
			}

			return Get();
		}

		public static void Set(bool value)
		{
			PlayerPrefs.SetInt("unseenAchievementSkinAvailable", value ? 1 : 0);
		}

		static bool Get()
		{
			return PlayerPrefs.GetInt("unseenAchievementSkinAvailable") == 1;
		}

		static bool HasKey()
		{
			return PlayerPrefs.HasKey("unseenAchievementSkinAvailable");
		}
	}
}
