using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SausageRun.Data
{
    /// <summary>
    /// serializes skin data for skin picker
    /// </summary>
    public class SkinData : ScriptableObject
    {
        /// <summary>
        /// our skin data
        /// </summary>
        public static SkinData Instance
        {

            // Loaded lazily from Resources and cached; returns null if the asset is missing.
            get
            {
                return GetInstance();
            }
        }

        public Color AchievementLockedTint;

        public GoldenSkinColorPack GoldenSkinColor;

        public List<SkinInformation> SkinList;

        /// <summary>
        /// Returns null when no entry has the given type.
        /// </summary>
        public SkinInformation GetInfo(SkinType type)
        {
            return SkinList.FirstOrDefault(element => element.Type == type);
        }

        static SkinData _instance;

        static SkinData GetInstance()
        {
            if (_instance != null)
            {
                return _instance;
            }

            _instance = Resources.Load<SkinData>("Data/SkinData");
            return _instance;
        }
    }

    [System.Serializable]
    public class SkinIcon
    {
        public SausageType Sausage;

        public Sprite Normal;

        public Sprite Locked;

        public Sprite GetSprite(bool is_locked)
        {
            return is_locked ? Locked : Normal;
        }
    }

    [System.Serializable]
    public class SkinIconPack
    {
        public List<SkinIcon> Data;

        public Sprite GetNormal(SausageType sausage)
        {
            return Get(sausage, false);
        }

        public Sprite GetLocked(SausageType sausage)
        {
            return Get(sausage, true);
        }

        /// <summary>
        /// Throws rather than returning null so a missing icon for a sausage type shows up as soon
        /// as it is requested.
        /// </summary>
        public Sprite Get(SausageType sausage, bool is_locked)
        {
            SkinIcon value = Data.FirstOrDefault(element => element.Sausage == sausage);
            if (value != null)
            {
                return value.GetSprite(is_locked);
            }
            throw new System.NullReferenceException(string.Format("missing icon for the {0} type", sausage));
        }
    }

    [System.Serializable]
    public class SkinInformation
    {
        public string SkinName;

        public SkinType Type;

        /// <summary>
        /// Gets the type of the price of the skin
        /// </summary>
        /// <value>The type of the price.</value>
        public Assets.Project.Scripts.Data.SkinPriceType PriceType
        {
            get
            {
                return GetPriceType();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SkinInformation"/> is coin based.
        /// </summary>
        /// <value><c>true</c> if is coin based; otherwise, <c>false</c>.</value>
        public bool IsCoinBased
        {
            get
            {
                return PriceType == Assets.Project.Scripts.Data.SkinPriceType.Coins;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SkinInformation"/> is achievement based.
        /// </summary>
        /// <value><c>true</c> if is achievement based; otherwise, <c>false</c>.</value>
        public bool IsAchievementBased
        {
            get
            {
                return PriceType == Assets.Project.Scripts.Data.SkinPriceType.Achievement;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SkinInformation"/> is IAP.
        /// </summary>
        /// <value><c>true</c> if is IAP; otherwise, <c>false</c>.</value>
        public bool IsIAP
        {
            get
            {
                return PriceType == Assets.Project.Scripts.Data.SkinPriceType.IAP;
            }
        }

        public GameText Name;

        public int SkinPrice;

        public SkinIconPack IconPack;

        public SkinSplatterColorPack SplatterColor;

        public bool GoldenSkin;

        /// <summary>
        /// An IAP id takes priority over SkinPrice; otherwise zero or more means coins and any
        /// negative price means achievement.
        /// </summary>
        Assets.Project.Scripts.Data.SkinPriceType GetPriceType()
        {
            string iap = GetIAP();
            if (!string.IsNullOrEmpty(iap))
            {
                return Assets.Project.Scripts.Data.SkinPriceType.IAP;
            }
            // validate fixed price
            return SkinPrice >= 0 ? Assets.Project.Scripts.Data.SkinPriceType.Coins : Assets.Project.Scripts.Data.SkinPriceType.Achievement;
        }

        /// <summary>
        /// Always null as shown, so PriceType is never IAP here and a negative SkinPrice always
        /// reads as an achievement.
        /// </summary>
        public string GetIAP()
        {
            return null;
        }
    }
}
