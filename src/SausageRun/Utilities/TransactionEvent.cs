/*
 * Builds nested string-keyed dictionaries that describe a purchase as items, real currency and
 * virtual currencies. Helper methods wrap each entry under a single key. timedOfferReward turns a
 * timed offer's reward into this shape, and CheckSequenceObstacle flags the double and triple
 * burner and guillotine types.
 */
using Assets.Project.Scripts.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace SausageRun.Utilities
{
    public static class CheckSequenceObstacle
    {
        /// <summary>
        /// Returns true only for DoubleBurner, TripleBurner, DoubleGuillotine and TripleGuillotine,
        /// so double saws return false.
        /// </summary>
        public static bool Perform(ObstacleType type)
        {
            switch (type)
            {
                case ObstacleType.DoubleBurner:
                case ObstacleType.TripleBurner:
                case ObstacleType.DoubleGuillotine:
                case ObstacleType.TripleGuillotine:
                    return true;
            }

            return false;
        }
    }

    public static class GenerateTransaction
    {
        /// <summary>
        /// Coins above 0 become one virtual-currency entry. NoAds, DoubleCoins and each skin and
        /// sausage become item entries of amount 1, with the DoubleCoins item named after the
        /// selected piggy bank. Example: a reward of 500 coins and one skin yields one "GRIND"
        /// currency entry and one "Skin" item.
        /// </summary>
        public static Dictionary<string, object> timedOfferReward(this SausageRun.Data.TimedIAP offer)
        {
            var reward = offer.Reward;

            var currencies = new List<Dictionary<string, object>>();
            if (reward.Coins > 0)
            {
                var currency = virtualCurrency(reward.Coins);
                currencies.Add(currency);
            }

            var items = new List<Dictionary<string, object>>();
            if (reward.NoAds)
            {
                
                var no_ads = item(1, "No Ads", "No Ads");
                items.Add(no_ads);
            }
            if (reward.DoubleCoins)
            {
                var item_name = SausuageRun.Data.MerchandiseData.Instance.SelectedPiggyBankName;
                var ability = item(1, item_name, "Ability");
                items.Add(ability);
            }

            foreach (var skin in reward.Skins)
            {
                var value = item(1, skin.ToString(), "Skin");
                items.Add(value);
            }

            foreach (var sausage in reward.Sausages)
            {
                var value = item(1, sausage.ToString(), "Sausage");
                items.Add(value);
            }

            // Empty lists become null rather than empty arrays, and the real currency is always
            // null here.
            var virtual_currency = currencies.Count > 0 ? currencies.ToArray() : null;
            var product_item = items.Count > 0 ? items.ToArray() : null;

            return productData(product_item, null, virtual_currency);
        }

        /// <summary>
        /// All three keys are always present, even when their values are null.
        /// </summary>
        public static Dictionary<string, object> productData(Dictionary<string, object>[] items, Dictionary<string, object> realCurrency, Dictionary<string, object>[] virtualCurrencies)
        {
            return new Dictionary<string, object>(){
            {"items",items},
            {"realCurrency",realCurrency},
            {"virtualCurrencies",virtualCurrencies}
        };
        }

        /// <summary>
        /// Rounds the price up through float, so 0.99 becomes 1 and 4.00 stays 4.
        /// </summary>
        public static Dictionary<string, object> realCurrency(this decimal price, string type)
        {

            var realCurrency = new Dictionary<string, object>(){
                {"realCurrencyAmount",Mathf.CeilToInt((float)price)},
                {"realCurrencyType",type}
            };

            return realCurrency;
        }

        public static Dictionary<string, object> realCurrency(int amount, string type)
        {


            var realCurrency = new Dictionary<string, object>(){
                {"realCurrencyAmount",amount},
                {"realCurrencyType",type}
            };

            return realCurrency;
        }

        /// <summary>
        /// Wraps the three fields under a single "item" key.
        /// </summary>
        public static Dictionary<string, object> item(this int amount, string name, string type)
        {
            var output = new Dictionary<string, object>(){
                {"itemAmount",amount},
                {"itemName",name},
                {"itemType",type}
            };
            return new Dictionary<string, object>(){
                {"item",output}
            };

        }

        /// <summary>
        /// The name and type are fixed and only the amount varies. The result is wrapped under
        /// "virtualCurrency".
        /// </summary>
        public static Dictionary<string, object> virtualCurrency(this int amount)
        {
            var output = new Dictionary<string, object>(){
                {"virtualCurrencyAmount",amount},
                {"virtualCurrencyName","Coins"},
                {"virtualCurrencyType","GRIND"}
            };
            return new Dictionary<string, object>(){
                {"virtualCurrency",output}
            };
        }

    }

}
