using System;

namespace Assets.Project.Scripts.Data
{
    /// <summary>
    /// struct to give flexibility over purchase of skins
    /// </summary>
    [Serializable]
    public struct SkinPrice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SkinPrice"/> struct.
        /// </summary>
        public SkinPrice(SkinType skin, SkinPriceType type, int target)
        {
            Skin = skin;
            Type = type;
            Target = target;
        }

        /// <summary>
        /// returns skin cost given its data as int
        /// </summary>
        public static SkinPrice New(SkinType skin, int value)
        {
            if (value >= 0)
            {
                return Coins(skin, value);
            }
            // -1 the achievement
            // other negative values shop
            switch (value)
            {
                case AchievementCost:
                    {
                        return Achievement(skin);
                    }
                default:
                    {
                        return IAP(skin);
                    }
            }
        }

        /// <summary>
        /// return iap setup
        /// </summary>
        /// <param name="skin">skin type</param>
        public static SkinPrice IAP(SkinType skin)
        {
            return new SkinPrice(skin, SkinPriceType.IAP, IAPCost);
        }

        /// <summary>
        /// return coin setup
        /// </summary>
        /// <param name="skin">skin type</param>
        /// <param name="value">cost in coins</param>
        public static SkinPrice Coins(SkinType skin, int value)
        {
            return new SkinPrice(skin, SkinPriceType.Coins, value);
        }

        /// <summary>
        /// return achievement setup
        /// </summary>
        /// <param name="skin">skin type</param>
        public static SkinPrice Achievement(SkinType skin)
        {
            return new SkinPrice(skin, SkinPriceType.Achievement, AchievementCost);
        }

        public bool IsCoinBased
        {
            get
            {
                return Type == SkinPriceType.Coins;
            }
        }

        public bool IsAchievementBased
        {
            get
            {
                return Type == SkinPriceType.Achievement;
            }
        }

        public readonly SkinType Skin;
        public readonly SkinPriceType Type;

        /// <summary>
        /// Holds the coin cost for coin prices; for the other kinds it holds the sentinel -1 or -2.
        /// </summary>
        public readonly int Target;

        /// <summary>
        /// Only coin prices have a cost; calling this on an achievement or IAP price throws instead
        /// of returning a sentinel.
        /// </summary>
        public int GetCostInCoins()
        {
            if(Type != SkinPriceType.Coins)
            {
                throw new NotImplementedException(string.Format("{0}::given skin is not coin based", Skin.ToString()));
            }
            return Target;
        }

        const int AchievementCost = -1;
        const int IAPCost = -2;

    }
}
