/*
 * Builds analytics event payloads as string-keyed dictionaries and hands them to the PSDK
 * analytics service. Each public method except reportAchievementProgression starts from
 * NewEventData, chains extension helpers that add or remove keys on that same dictionary, then
 * calls Send. Send drops the event with a warning when PSDK is not ready or has no analytics
 * service. Purchase events pair a spent list with a received list built by
 * GenerateTransaction.productData. shopEntered records its payload in LastShopEntered for
 * shopClicked to reuse, so an entry event must come before item clicks.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using SausageRun.Data;
using SausageRun.Utilities;
using SausuageRun.Data;
using UnityEngine.Purchasing;
using Assets.Project.Scripts.Utils;
using Assets.Project.Scripts.Data;
using TabTale.Plugins.PSDK;



namespace SausuageRun.Utilities
{
    public static class LogDNA
    {
		/// <summary>
		/// Holds the payload of the most recent shopEntered event, the same dictionary that was
		/// sent. It is null until the first one, and while it is null shopClicked logs a warning
		/// and sends nothing.
		/// </summary>
		public static Dictionary<string,object> LastShopEntered;

        public static void socialShare()
        {
            // RemoveSkinName is called as a plain static method here rather than chained, which
            // gives the same base data without skinName.
            var data = RemoveSkinName(NewEventData());
            data.Add("socialType", "Share");
            Send("social", data);
        }

        public static void transactionBoughtSausage(SausageType type, int cost)
        {
            // In this class productData's three arguments are filled as items, real-currency spend
            // and virtual-currency amounts, with null for each unused slot.
            var spent = new[] { cost.virtualCurrency() };
            var spent_data = GenerateTransaction.productData(null, null, spent);

            // Logs one item named after the SausageType member, with category Sausage.
            var bought = new[] { 1.item(type.ToString(), "Sausage") };
            var bought_data = GenerateTransaction.productData(bought, null, null);

            // NewEventData adds skinName and RemoveSkinName drops it again. Transaction events
            // therefore carry userLevel, userScore, transactionName, transactionType, both product
            // lists and missionID.
            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying Sausage")
            .AddProductLists(spent_data, bought_data)
            .AddMissionID();

            Send("transaction", event_data);
        }

        public static void transactionBoughtSkin(SkinType type, int cost)
        {
            var spent = cost.virtualCurrency();
            var spent_data = GenerateTransaction.productData(null, null, new[] { spent });


            var bought = new[] { 1.item(type.ToString(), "Skin") };
            var bought_data = GenerateTransaction.productData(bought, null, null);

            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying Skin")
            .AddProductLists(spent_data, bought_data)
            .AddMissionID();
            Send("transaction", event_data);
        }

        public static void transactionBoughtPiggyBank(Product product)
        {
            var spent_data = GenerateSpentCash(product);

            // The item name is whichever piggy bank MerchandiseData currently has selected, so
            // that selection must be set before this call.
            var bought = new[] {
                1.item(MerchandiseData.Instance.SelectedPiggyBankName, "Ability")
            };

            var bought_data = GenerateTransaction.productData(bought, null, null);

            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying PiggyBank Powerup")
            .AddProductLists(spent_data, bought_data)
            .AddMissionID();

            Send("transaction", event_data);
        }

        public static void transactionBoughtGoldenSkinsPack(Product product)
        {
            var spent_data = GenerateSpentCash(product);

            // The pack is always logged as these three skins, whatever product was passed in.
            var bought = new[]
            {
                1.item(SkinType.Vlad.ToString(), "Skin"),
                1.item(SkinType.Potus.ToString(), "Skin"),
                1.item(SkinType.KimNukeOn.ToString(), "Skin")
            };

            var bought_data = GenerateTransaction.productData(bought, null, null);

            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying Golden Skins Pack")
            .AddProductLists(spent_data, bought_data)
            .AddMissionID();

            Send("transaction", event_data);
        }

        public static void transactionBoughtSkinBundle(Product product, SkinType skin)
        {
            var spent_data = GenerateSpentCash(product);

            var skin_data = 1.item(skin.ToString(), "Skin");
            var ads_data = 1.item("No Ads", "No Ads");
            // The bundle is logged as two items, the chosen skin and No Ads, plus 300 coins in the
            // virtual-currency slot, all in one received list.
            var coins_data = 300.virtualCurrency();

            var bought = new[] { skin_data, ads_data };
            var received = new[] { coins_data };

            var bought_data = GenerateTransaction.productData(bought, null, received);

            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying Skin Bundle")
            .AddProductLists(spent_data, bought_data)
            .AddMissionID();

            Send("transaction", event_data);
        }

        public static void transactionBoughtTimedOffer(Product product, TimedIAP offer)
        {
            var spent_data = GenerateSpentCash(product);

            // The offer supplies its own received-products dictionary, so no productData call is
            // needed here.
            var received = offer.timedOfferReward();
            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying Timed Offer")
            .AddProductLists(spent_data, received)
            .AddMissionID();

            Send("transaction", event_data);
        }

        public static void transactionBoughtNoAds(Product product)
        {
            var spent_data = GenerateSpentCash(product);

            var bought = new[] { 1.item("No Ads", "No Ads") };
            var bought_data = GenerateTransaction.productData(bought, null, null);

            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying No Ads")
            .AddProductLists(spent_data, bought_data)
            .AddMissionID();

            Send("transaction", event_data);
        }

        public static void transactionBoughtCoins(Product product, int bought_amount)
        {
            var spent_data = GenerateSpentCash(product);

            var bought = bought_amount.virtualCurrency();
            // Bought coins go in the virtual-currency slot; for example, bought_amount 500 yields
            // a received list holding 500 coins and no items.
            var bought_data = GenerateTransaction.productData(null, null, new[] { bought });

            var event_data = NewEventData()
            .RemoveSkinName()
            .AddProductCommon("Buying Coins")
            .AddProductLists(spent_data, bought_data)
            .AddMissionID();

            Send("transaction", event_data);
        }

        static Dictionary<string, object> GenerateSpentCash(Product product)
        {
            // Takes the store's localized price and ISO currency code from the product metadata
            // (for example 0.99 with USD) and puts them in the real-currency slot of the spent
            // list.
            var product_meta = product.metadata;
            var spent = product_meta.localizedPrice.realCurrency(product_meta.isoCurrencyCode);
            var spent_data = GenerateTransaction.productData(null, spent, null);

            return spent_data;
        }

        public static void uiInteraction(string location, string button_name)
        {
            // location and button_name fill UILocation and UIName, while UIAction and UIType are
            // fixed for every button click.
            var event_data = NewEventData().RemoveSkinName().AddMissionID();

            event_data.Add("UIAction", "Click");
            event_data.Add("UILocation", location);
            event_data.Add("UIName", button_name);
            event_data.Add("UIType", "Button");

            Send("uiInteraction", event_data);
        }

        public static void coinItemClicked(string item_id, int coin_price)
        {
            shopClicked(item_id, coin_price);
        }

        public static void iapItemClicked(string item_id)
        {
            // The price is IAPManager's rounded price for the item, so real-money items are
            // reported as a whole number, just like coin items.
            shopClicked(item_id, Singleton<IAPManager>.Instance.getRoundedPrice(item_id));
        }

        static void shopClicked(string item_id, int price)
        {
            // Without a prior shopEntered there is no shop context to attach, so the click is not
            // sent.
            if (LastShopEntered == null)
            {
                Debug.LogWarning("Logging shopClicked without shopEntered information");
                return;
            }

            var event_data = NewEventData().RemoveSkinName().AddMissionID();

            event_data.Add("itemID", item_id);
            event_data.Add("itemPrice", price);
            // shopEntered adds all five of these keys before storing its dictionary. A dictionary
            // assigned here any other way without them would throw KeyNotFoundException.
            event_data.Add("shopID", LastShopEntered["shopID"]);
            event_data.Add("shopName", LastShopEntered["shopName"]);
            event_data.Add("shopSource", LastShopEntered["shopSource"]);
            event_data.Add("shopSourceType", LastShopEntered["shopSourceType"]);
            event_data.Add("shopType", LastShopEntered["shopType"]);

            Send("shopClicked", event_data);
        }

        public static void ReportSkinEquipped(string skinName, bool isManual)
        {
            var event_data = NewEventData().RemoveSkinName().AddMissionID();

            // isManual true sends ManualEquipped and false sends Equipped. UIType separates skin
            // events from sausage events, since both use the uiInteraction name.
            event_data.Add("UIAction", isManual?"ManualEquipped": "Equipped");
            event_data.Add("UILocation", "skinMenu");
            event_data.Add("UIName", skinName);
            event_data.Add("UIType", "skin");

            Send("uiInteraction", event_data);
        }

        public static void ReportSausageEquipped(string sausageName, bool isManual)
        {
            var event_data = NewEventData().RemoveSkinName().AddMissionID();

            event_data.Add("UIAction", isManual ? "ManualEquipped" : "Equipped");
            event_data.Add("UILocation", "sausageTypeMenu");
            event_data.Add("UIName", sausageName);
            event_data.Add("UIType", "sausageType");

            Send("uiInteraction", event_data);
        }

        public static void tutorialStepCompleted(int step_id, string step_name)
        {
            // Unlike most events, this one carries no missionID.
            var event_data = NewEventData().RemoveSkinName();

            event_data.Add("stepType", "Standard");
            event_data.Add("tutorialStepiD", step_id);
            event_data.Add("tutorialStepName", step_name);

            Send("tutorialStepCompleted", event_data);
        }

        public static void missionFailed(ObstacleType obstacle, MissionFail fail)
        {
            // AddMissionCommon with Regular adds isTutorial false, missionName Run and missionID.
            // The skinName from NewEventData stays alongside the price-category skinType.
            var event_data = NewEventData()
            .AddSoftCurrencyBalance()
            .AddMissionCommon(MissionType.Regular)
            .AddVirtualCurrencyAmount()
            .AddSausageType()
            .AddSkinType()
            .AddSpeed()
            .AddZoom()
            .AddMissonPlayTime()
            .AddRunSkin();

            event_data.Add("difficulty", "Normal");
            // Only RevivePopupShows maps to Revive Shown; every other MissionFail value reports No
            // Revive.
            event_data.Add("failType", fail == MissionFail.RevivePopupShows ?
                "Revive Shown" : "No Revive");
            // The termination reason is the ObstacleType member's name.
            event_data.Add("terminationReason", obstacle.ToString());

            Send("missionFailed", event_data);
        }

        public static void missionAbandoned()
        {
            // Carries the same fields as missionFailed, minus difficulty, failType and
            // terminationReason.
            var event_data = NewEventData()
            .AddSoftCurrencyBalance()
            .AddMissionCommon(MissionType.Regular)
            .AddSausageType()
            .AddVirtualCurrencyAmount()
            .AddSkinType()
            .AddSpeed()
            .AddZoom()
            .AddMissonPlayTime()
            .AddRunSkin();

            Send("missionAbandoned", event_data);
        }

        public static void missionStarted(MissionType type, MissionStart start)
        {
            // isTutorial is true only when type is MissionType.Tutorial. Speed, zoom, coin amount
            // and play time are not included at start.
            var event_data = NewEventData()
            .AddSoftCurrencyBalance()
            .AddMissionCommon(type)
            .AddSausageType()
            .AddSkinType()
            .AddRunSkin();

            event_data.Add("difficulty", "Normal");
            event_data.Add("missionStartedType", start.ToString());

            Send("missionStarted", event_data);
        }

        public static void missionObstacleImpression(string obstacleName)
        {
            // Adds missionName and missionID directly instead of through AddMissionCommon, so
            // obstacle events have no isTutorial flag and no softCurrencyBalance.
            var event_data = NewEventData()
            .AddMissionName()
            .AddMissionID()
            .AddVirtualCurrencyAmount()
            .AddSausageType()
            .AddSkinType()
            .AddSpeed()
            .AddZoom()
            .AddMissonPlayTime()
            .AddRunSkin();

            event_data.Add("obstacleName", obstacleName);

            Send("missionObstacleImpression", event_data);
        }

        public static void missionObstacleKill(string obstacleName)
        {
            var event_data = NewEventData()
            .AddMissionName()
            .AddMissionID()
            .AddVirtualCurrencyAmount()
            .AddSausageType()
            .AddSkinType()
            .AddSpeed()
            .AddZoom()
            .AddMissonPlayTime()
            .AddRunSkin();

            event_data.Add("obstacleName", obstacleName);

            Send("missionObstacleKill", event_data);
        }

        public static void reportAchievementProgression(string skinName, int requiredMilestone, int reachedMilestone)
        {

            // Starts from an empty dictionary instead of NewEventData, so there is no userLevel or
            // userScore, and adding skinName below cannot collide with an existing key.
            var event_data = new Dictionary<string, object>()
            .AddMissionID();

            event_data.Add("achievementName", skinName);
            event_data.Add("achievementMilestoneReached", reachedMilestone);
            event_data.Add("achievementMilestoneRequired", requiredMilestone);
            // The same skinName value fills both achievementName and skinName.
            event_data.Add("skinName", skinName);


            Send("achievementProgression", event_data);
        }

        #region Reward Video Analytics

        public static void rvCoinsFree(RVType event_type)
        {
            rvEvent(event_type, "Coins", "Free Coins");
        }

        public static void rvCoinsShop(RVType event_type)
        {
            rvEvent(event_type, "Coins", "IAP Shop");
        }

        public static void rvCoinsGameOver(RVType event_type)
        {
            rvEvent(event_type, "Coins", "Game Over");
        }

        public static void rvRevive(RVType event_type)
        {
            rvEvent(event_type, "Revive", "Game Over");
        }

        static void rvEvent(RVType event_type, string type, string origin)
        {
            var data = NewEventData().AddSoftCurrencyBalance().AddMissionID().AddSkinType().AddSausageType().AddSpeed().AddZoom().AddMissonPlayTime().AddRunSkin();

            data.Add("rvOrigin", origin);
            data.Add("rvType", type);

            // The event name is rv followed by the RVType member name. type and origin come from
            // the wrappers above; for example, rvRevive reports type Revive with origin Game Over.
            var event_name = string.Format("rv{0}", event_type.ToString());

            Send(event_name, data);
        }

        #endregion

        #region Power Up Used
        public static void powerUpUsed(ItemType item)
        {
            // CoinSpecial and None never produce a powerUpUsed event.
            if (item == ItemType.CoinSpecial || item == ItemType.None)
            {
                return;
            }


            var data = NewEventData().AddSoftCurrencyBalance().AddMissionID().AddSkinType().AddSausageType().AddSpeed().AddZoom().AddRunSkin().AddMissonPlayTime();
            // powerUpName is the ItemType member's name.
            data.Add("powerUpName", item.ToString());

            Send("powerUpUsed", data);
        }
        #endregion

        #region Shop Entered


        /// <summary>
        /// The offer's NameRef becomes shopName. Popups are recorded with source Popup and source
        /// type Timed, and clicks with Menu Button and Button Click.
        /// </summary>
        public static void timedOfferEnteredFromPopup(TimedIAP offer)
        {
            shopEntered("Timed Offer", offer.NameRef, "IAP", "Popup", "Timed");
        }

        public static void timedOfferEnteredFromClick(TimedIAP offer)
        {
            shopEntered("Timed Offer", offer.NameRef, "IAP", "Menu Button", "Button Click");
        }

        public static void piggyBankPopupEnteredFromTimed()
        {
            shopEntered("PiggyBank", "PiggyBank Popup", "IAP", "Popup", "Timed");
        }

        public static void piggyBankPopupEnteredFromButton()
        {
            shopEntered("PiggyBank", "PiggyBank Popup", "IAP", "Menu Button", "Button Click");
        }

        public static void unlockSausageWithCoinsEntered(SausageType type)
        {
            shopEntered("Unlock Sausage", type.ToString(), "Coins", "Sausage Shop", "Button Click");
        }

        public static void unlockSkinWithCoinsEntered(SkinType skin)
        {
            shopEntered("Unlock Skin", skin.ToString(), "Coins", "Skin Shop", "Button Click");
        }

        public static void goldenSkinsOfferEntered()
        {
            shopEntered("Golden Skins Offer", "Golden Skins Offer", "IAP", "Popup", "Timed");
        }

        public static void skinBundleEntered(SkinType skin)
        {
            shopEntered("Skin Bundle", skin.ToString(), "IAP", "Popup", "Trial End");
        }

        public static void iapShopEnteredFromNotEnoughCoins(string source)
        {
            shopEntered("IAP Shop", "IAP Shop", "IAP", source, "Insufficient Coins");
        }

        public static void iapShopEnteredFromButton()
        {
            shopEntered("IAP Shop", "IAP Shop", "IAP", "IAP Shop Button", "Button Click");
        }

        public static void sausageShopEntered()
        {
            shopEntered("Sausage Shop", "Sausage Shop", "Sausage", "Sausage Shop Button", "Button Click");
        }

        public static void skinShopEntered()
        {
            shopEntered("Skin Shop", "Skin Shop", "Skins", "Skin Shop Button", "Button Click");
        }

        /// <summary>
        /// Arguments arrive in the order id, name, type, source, source_type, and type is stored
        /// under shopType. The payload also holds softCurrencyBalance and missionID, but not
        /// skinName.
        /// </summary>
        static void shopEntered(string id, string name, string type, string source, string source_type)
        {
            var event_data = NewEventData()
            .AddSoftCurrencyBalance()
            .RemoveSkinName()
            .AddMissionID();

            event_data.Add("shopID", id);
            event_data.Add("shopName", name);
            event_data.Add("shopSource", source);
            event_data.Add("shopSourceType", source_type);
            event_data.Add("shopType", type);

			// Stored before Send so later shopClicked calls reuse these shop fields. Each
			// shopEntered replaces the previous context.
			LastShopEntered = event_data;

            Send("shopEntered", event_data);
        }


        #endregion

        

        public static void mainScreen()
        {
            var event_data = NewEventData().RemoveSkinName();
            // sceneDuration is always sent as 0.
            event_data.Add("sceneDuration", 0);
            Send("mainScreen", event_data);
        }

        public static void levelUp(SkinType skin_name)
        {
            var event_data = NewEventData().AddMissionID().AddSkinType();

            // levelUpName holds the SkinType value itself, not its string, while skinType holds
            // the equipped skin's price category.
            event_data.Add("levelUpName", skin_name);

            Send("levelUp", event_data);
        }

        #region Generate Data

        /// <summary>
        /// Adds isTutorial, missionName and missionID. If the dictionary already holds any of these
        /// keys, Add throws ArgumentException.
        /// </summary>
        static Dictionary<string, object> AddMissionCommon(this Dictionary<string, object> data,
            MissionType type)
        {
            data.Add("isTutorial", type == MissionType.Tutorial);
            data.AddMissionName();
            data.AddMissionID();
            return data;
        }

        static Dictionary<string, object> AddSkinType(this Dictionary<string, object> data)
        {
            // Trial skins report trial whatever their price type is.
            if (ItemManager.IsTrialSkin(Player.Instance.skinType))
            {
                data.Add("skinType", "trial");
            }

            else
            {
                var info = SkinData.Instance.GetInfo(Player.Instance.skinType);
                // The default is the enum member's name, kept for any price type not matched
                // below. Coins, Achievement and IAP are renamed; for example, Coins becomes
                // softCurrency.
                var name = info.PriceType.ToString();

                switch (info.PriceType)
                {
                    case SkinPriceType.Coins:
                        name = "softCurrency";
                        break;

                    case SkinPriceType.Achievement:
                        name = "achievement";
                        break;

                    case SkinPriceType.IAP:
                        name = "realCurrency";
                        break;
                }

                data.Add("skinType", name);
            }

            return data;
        }

        static Dictionary<string, object> AddMissionID(this Dictionary<string, object> data)
        {
            // The current run count is sent as a string; for example, run 7 gives 7 as text.
            data.Add("missionID", RunCounter.GetCurrentRunCount().ToString());
            return data;
        }

        static Dictionary<string, object> AddMissionName(this Dictionary<string, object> data)
        {
            // Every mission is named Run.
            data.Add("missionName", "Run");
            return data;
        }

        static Dictionary<string, object> AddProductCommon(this Dictionary<string, object> data, string name)
        {
            data.Add("transactionName", name);
            data.Add("transactionType", "PURCHASE");
            return data;
        }

        static Dictionary<string, object> AddProductLists(this Dictionary<string, object> data,
            Dictionary<string, object> spent, Dictionary<string, object> receieved)
        {
            // Parameters come as spent, then received, and are stored under productsSpent and
            // productsReceived, so argument order matters at every call site.
            data.Add("productsReceived", receieved);
            data.Add("productsSpent", spent);
            return data;
        }
        #endregion Generate Data

        #region Generate Common Variables

        static Dictionary<string, object> RemoveSkinName(this Dictionary<string, object> data)
        {
            // Dictionary.Remove does nothing when skinName is absent, so this may be chained onto
            // any payload.
            data.Remove("skinName");
            return data;
        }

        /// <summary>
        /// This is the base payload shared by most events: skinName, userLevel and userScore. Every
        /// helper uses Dictionary.Add, so adding the same key twice to one payload throws
        /// ArgumentException; RemoveSkinName is how skinName gets dropped.
        /// </summary>
        static Dictionary<string, object> NewEventData()
        {
            var data = new Dictionary<string, object>();
            // The helpers change the dictionary in place, so their returned value can be ignored
            // here.
            data.AddSkinName().AddUserLevel().AddUserScore();

            return data;
        }

        static Dictionary<string, object> AddSoftCurrencyBalance(this Dictionary<string, object> data)
        {
            // softCurrencyBalance reads the static Player.coins, while virtualCurrencyAmount below
            // reads the instance field localCoins.
            data.Add("softCurrencyBalance", Player.coins);
            return data;
        }

        static Dictionary<string, object> AddVirtualCurrencyAmount(this Dictionary<string, object> data)
        {
            data.Add("virtualCurrencyAmount", Player.Instance.localCoins);
            return data;
        }

        static Dictionary<string, object> AddSausageType(this Dictionary<string, object> data)
        {
            data.Add("sausageType", Player.Instance.playerType.ToString());
            return data;
        }

        static Dictionary<string, object> AddSkinName(this Dictionary<string, object> data)
        {
            // Stores the SkinType value itself rather than its name.
            data.Add("skinName", Player.Instance.skinType);
            return data;
        }

        static Dictionary<string, object> AddRunSkin(this Dictionary<string, object> data)
        {
            data.Add("runSkin", GameManager.Instance.themeType.ToString());
            return data;
        }

        static Dictionary<string, object> AddUserLevel(this Dictionary<string, object> data)
        {
            data.Add("userLevel", GameStatistics.GetPlayerLevel());
            return data;
        }

        static Dictionary<string, object> AddUserScore(this Dictionary<string, object> data)
        {
            data.Add("userScore", GameStatistics.GetCurrentScore());
            return data;
        }

        static Dictionary<string, object> AddSpeed(this Dictionary<string, object> data)
        {
            data.Add("speed", GameStatistics.CurrentSpeedPercentage);
            return data;
        }

        static Dictionary<string, object> AddZoom(this Dictionary<string, object> data)
        {
            data.Add("zoom", GameStatistics.CurrentZoomPercentage);
            return data;
        }

        static Dictionary<string, object> AddMissonPlayTime(this Dictionary<string, object> data)
        {
            // The int cast truncates a fractional duration toward zero; for example, 12.9 becomes
            // 12.
            data.Add("missionPlayTime", (int)RunCounter.GetCurrentRunDuration());
            return data;
        }


        #endregion Generate Common Variables

        #region Event Tracking

        /// <summary>
        /// Returns without sending when GetService found nothing; GetService has already logged the
        /// warning.
        /// </summary>
        static void Send(string event_name, Dictionary<string, object> event_data)
        {
            var service = GetService();
            if (service == null)
            {
                return;
            }

            service.LogEvent(4L, event_name, event_data, false);
        }

        /// <summary>
        /// Builds a multi-line text dump of an event. Every value must be non-null, because
        /// ToString is called on each one.
        /// </summary>
        static void LogEventToConsole(string event_name, Dictionary<string, object> data)
        {
            var message = new StringBuilder();
            message.AppendLine("#### DELTA DNA EVENT");
            message.AppendFormat("Event Name::{0}", event_name);

            foreach (var pair in data)
            {
                message.AppendFormat("\n{0}::{1}", pair.Key, pair.Value.ToString());
            }

            Debug.Log(message.ToString());
        }

        static IPsdkAnalytics GetService()
        {
            var system = Singleton<PSDKManager>.Instance;
            // Events logged before PSDK reports ready are dropped, not queued.
            if (!system.isPsdkReady)
            {
                Debug.LogWarning("failed to log deltaDNA event because PSDK is not ready");
                return null;
            }

            var service = system.analyticsService;
            if (service == null)
            {
                Debug.LogWarning("failed to log deltaDNA event because the analytics service is null");
                return null;
            }

            return service;
        }

        #endregion Event Tracking
    }
}
