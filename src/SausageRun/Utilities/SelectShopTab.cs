using Assets.Project.Scripts.Utils;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace SausageRun.Utilities
{
	public static class SelectShopTab
	{
		/// <summary>
		/// Opens the skins tab when there is an unseen achievement skin, or when only the skins
		/// highlight is set.
		/// </summary>
		public static bool ShouldBeSkinsTab()
		{
			bool forSkins = CheckShopHighlight.ForSkins();
			bool forSausages = CheckShopHighlight.ForSausages();

			bool forAchievementSkins = ShopAchievementMarker.ShouldBeActive();
			if (!forSkins && !forAchievementSkins)
				return false; // default tab, also when only the sausages highlight is set

			if (forSkins && forSausages && !forAchievementSkins)
				return false; // sausages take priority

			return true;
		}
	}
}
