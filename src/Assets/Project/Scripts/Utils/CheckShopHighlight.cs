/*
 * Tells whether the shop should be highlighted: true when any sausage in ItemManager.playerList is
 * locked and affordable, or any locked skin that is not achievement-based costs no more than
 * Player.coins.
 */
using System;
using SausageRun.Data;

namespace Assets.Project.Scripts.Utils
{
    public static class CheckShopHighlight
    {
        public static Boolean Perform()
        {
            // The check short-circuits, so ForSkins runs only when no sausage qualifies.
            return ForSausages() || ForSkins();
        }

        public static Boolean ForSausages()
        {
            for (int i = 0; i < ItemManager.playerList.Length; i++)
            {
                var item = ItemManager.playerList[i];

                if (ItemManager.isAvailable(item))
                {
                    continue;
                }

                if (Singleton<Player>.Instance.CanAfford(item))
                {
                    return true;
                }
            }

            return false;
        }

        public static Boolean ForSkins()
        {
            foreach (var item in SkinData.Instance.SkinList)
            {
                var type = item.Type;
                
                if (ItemManager.isAvailable(type))
                {
                    continue;
                }

                if (item.IsAchievementBased)
                {
                    continue;
                }

                // A price equal to the coin count counts as affordable, for example 500 against
                // 500 coins.
                if (item.SkinPrice > Player.coins)
                {
                    continue;
                }

                return true;
            }

            return false;
        }
    }
}
