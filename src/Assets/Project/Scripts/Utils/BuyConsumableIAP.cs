using UnityEngine;
using System;
using Assets.Project.Scripts.Demigiant.DemiLib;
using Assets.Project.Scripts.Framework.Log;
using Tenjin;
using BestHTTP.JSON;
using Assets.Project.Scripts.Managers;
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
        /// <summary>
        /// Requires Player.Instance. Any sausage type without a case here throws
        /// NotImplementedException, so a new SausageType needs a case.
        /// </summary>
        public static AchievementType Perform()
        {
            switch (Player.Instance.playerType)
            {
                case SausageType.Weisswurst:
                    return AchievementType.SHORT_RUN;
                case SausageType.Blutwurst:
                case SausageType.FireBoots:
                    return AchievementType.LONG_DISTANCE;
                case SausageType.Smoked:
                case SausageType.HoneyBun:
                    return AchievementType.OVER_ACHIEVER;
                default:
                    throw new NotImplementedException("unknown player type requested for best score achievement");
            }
        }
    }
}
