/*
 * Grants each of the three bunny skins whose achievement counts as unlocked, then records that the
 * easter event is finished.
 */
using SausageRun.ShopComponents;
using SausageRun.Utilities;
using SausageRun.Managers;
using Assets.Project.Scripts.Data;
using SausageRun.Data;
using UnityEngine;

namespace Assets.Project.Scripts.Utils
{
    public static class WorldEvents
    {
        public static void CheckAchievedSkins()
        {
            SkinType[] easterSkins = new SkinType[]
            {
                SkinType.BlueBunny,
                SkinType.RedBunny,
                SkinType.GoldenBunny
            };

            foreach (var type in easterSkins)
            {
                if (SkinAchievementData.CheckUnlocked(type))
                {
                    ItemManager.unlockEaster(type);
                }
            }

            // PlayerPrefs.Save writes the flag to disk at once instead of waiting for a normal
            // quit.
            PlayerPrefs.SetInt("easterFinished", 1);
            PlayerPrefs.Save();
        }
    }
}
