/*
 * Maps the current player's sausage type to a best-score achievement and also declares a
 * namespaced achievement enum with six values.
 */
using UnityEngine;
using System;
using SausageRun.ShopComponents;

namespace Assets.Project.Scripts.Utils
{
    public enum AchievementType
    {
        LONG_DISTANCE,
        SHORT_RUN,
        OVER_ACHIEVER,
        SAUSAGE_ARTIST,
        MILEAGE_MAESTRO,
        FANCY_SHOES
    }


    public static class GetBestScoreAchievement
    {
        public static global::AchievementType Perform()
        {
            // Reads Player.Instance.playerType on each call: Weisswurst gives SHORT_RUN, Blutwurst
            // and FireBoots give LONG_DISTANCE, Smoked and HoneyBun give OVER_ACHIEVER, and any
            // other type throws. The result is the global-namespace AchievementType, not the enum
            // declared above.
            switch (Player.Instance.playerType)
            {
                case SausageType.Weisswurst:
                    return global::AchievementType.SHORT_RUN;
                case SausageType.Blutwurst:
                case SausageType.FireBoots:
                    return global::AchievementType.LONG_DISTANCE;
                case SausageType.Smoked:
                case SausageType.HoneyBun:
                    return global::AchievementType.OVER_ACHIEVER;
                default:
                    throw new NotImplementedException("unknown player type requested for best score achievement");
            }
        }
    }
}
