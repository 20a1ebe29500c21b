/*
 * Registers a fixed set of coin, skin and no-ads products, plus every entry in MerchandiseData,
 * with Unity IAP, then grants rewards when the store reports a purchase. Start builds the
 * catalogue and calls UnityPurchasing.Initialize. Until OnInitialized stores the controller, the
 * price, product and ownership queries fall back to -1, null, false, an empty string or the
 * localized "unavailable" text. A completed purchase first runs HandlePurchaseCompleted, which
 * matches the product id against coin packs, skin bundles, the piggy bank, golden skins, no ads
 * and timed offers, and only then tells onPurchase subscribers. Both success and failure clear the
 * gameplay touch block.
 */
using Assets.Project.Scripts.Utils;
using SausuageRun.Data;
using SausuageRun.Utilities;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using SausageRun.Data;
using SausageRun.Managers;
using SausageRun.ShopComponents;
using Assets.Project.Scripts.Data;

public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    /// <summary>
    /// Raised with the product and true after a purchase has been applied, or with the product and
    /// false when the store reports a failure.
    /// </summary>
    public event PurchaseHandler onPurchase;

    /// <summary>
    /// Stays null until OnInitialized runs; the query and buy methods test it, so they can be
    /// called before the store is ready.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    /// <summary>
    /// False from Start until the store confirms initialization, and set back to false if
    /// initialization fails.
    /// </summary>
    public bool initialized { get; private set; }

    /// <summary>
    /// Looks the price up by the IAP's Name, which is the game-side product id registered from
    /// MerchandiseData in Start.
    /// </summary>
    public static string GetPrice(IAP iap)
    {
        return IAPManager.Instance.getPrice(iap.Name);
    }

    public void Start() {
        // Each AddProduct call maps one game-side product id to its store-specific ids; the
        // game-side id is what purchase handling and every query method compare against.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Add new IAP that are not recorded in the IAP data
        builder.AddProduct("small_coin_pack", ProductType.Consumable, new IDs
        {
            { "com.norsano.sausagerun.small", AppleAppStore.Name },
            { "com.norsano.sausage.run.small", GooglePlay.Name }
        });
        builder.AddProduct("big_coin_pack", ProductType.Consumable, new IDs
        {
            { "com.norsano.sausagerun.big", AppleAppStore.Name },
            { "com.norsano.sausage.run.big",GooglePlay.Name }
        });
        // Only an App Store id is given for this product.
        builder.AddProduct("no_ads", ProductType.NonConsumable, new IDs
        {
            { "com.norsano.sausagerun.noads", AppleAppStore.Name },
        });
        builder.AddProduct("potato", ProductType.NonConsumable, new IDs
        {
            { "com.norsano.sausagerun.potato",AppleAppStore.Name },
            { "com.norsano.sausage.run.potato",GooglePlay.Name }
        });
        builder.AddProduct("ninja", ProductType.NonConsumable, new IDs { { "com.norsano.sausagerun.ninja", AppleAppStore.Name }, { "com.norsano.sausage.run.ninja", GooglePlay.Name } });
        builder.AddProduct("robot", ProductType.NonConsumable, new IDs{{"com.norsano.sausagerun.robot", AppleAppStore.Name },{"com.norsano.sausage.run.robot",GooglePlay.Name}
        });
        builder.AddProduct("knight", ProductType.NonConsumable, new IDs{{"com.norsano.sausagerun.knight",AppleAppStore.Name },{"com.norsano.sausage.run.knight",GooglePlay.Name}
        });
        builder.AddProduct("carrot", ProductType.NonConsumable, new IDs
        {
            {"com.norsano.sausagerun.carrot",AppleAppStore.Name },
            {"com.norsano.sausage.run.carrot",GooglePlay.Name}
        });
        builder.AddProduct("plumber", ProductType.NonConsumable, new IDs{{"com.norsano.sausagerun.plumber",AppleAppStore.Name},
            {"com.norsano.sausage.run.plumber",GooglePlay.Name}
        });
        builder.AddProduct("skeleton", ProductType.NonConsumable, new IDs{{"com.norsano.sausagerun.skeleton",AppleAppStore.Name},
            {"com.norsano.sausage.run.skeleton",GooglePlay.Name}
        });
        builder.AddProduct("chocolate", ProductType.NonConsumable, new IDs
        {
            {"com.norsano.sausagerun.chocolate",AppleAppStore.Name },
            {"com.norsano.sausage.run.chocolate",GooglePlay.Name }
        });

        //Load the Data IAPs
        var data = MerchandiseData.Instance;
        // Each merchandise entry gets both store ids from its data; its Name must match what
        // HandlePurchaseCompleted compares, such as SelectedPiggyBankName or a timed offer's
        // IAP.Name.
        foreach (var iap in data.All)
        {
            var id = new IDs
            {
                { iap.AppleURL,AppleAppStore.Name},
                { iap.GoogleURL,GooglePlay.Name},
            };

            builder.AddProduct(iap.Name, iap.Type, id);
        }

        initialized = false;
        // Initialization is asynchronous: the result arrives later through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        this.initialized = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogFormat("IAP Manager::Initializing Failed::{0}", error);
        this.initialized = false;
    }

    /// <summary>
    /// Returning Complete tells Unity IAP the purchase is finished, so rewards are applied in full
    /// before returning. Because of this order, onPurchase listeners already see the updated coins
    /// and unlocks.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        HandlePurchaseCompleted(e);

        if (onPurchase != null)
            onPurchase(e.purchasedProduct, true);

        // Releases the input block so the UI accepts touches again once the store flow ends.
        GameplayUI.Instance.TouchBlock.SetLoggedActive(false);

        return PurchaseProcessingResult.Complete;
    }

    private void HandlePurchaseCompleted(PurchaseEventArgs e)
    {
        // The definition id is the game-side name passed to AddProduct, not the store-specific id.
        var item_name = e.purchasedProduct.definition.id;

        // Checks run in a fixed order, and most branches return once matched. For example,
        // "big_coin_pack" yields 1000, adds it to Player.coins and stops, while any name that is
        // not a coin pack yields -1 and falls through.
        var coins = FindCoinsAmount(item_name);
        if(coins > 0)
        {
            Player.coins += coins;

            LogDNA.transactionBoughtCoins(e.purchasedProduct, coins);
            return;
        }

        var skin = FindSkinBundle(item_name);
        if(skin != SkinType.None)
        {
            HandleSkinBundlePurchased(skin, e.purchasedProduct);
            return;
        }

        var merchandise = MerchandiseData.Instance;

        //#Piggy Bank
        if(item_name == merchandise.SelectedPiggyBankName)
        {
            // Only the currently selected piggy bank product name activates the piggy bank here.
            PiggyBankManager.Instance.Activate();

            LogDNA.transactionBoughtPiggyBank(e.purchasedProduct);
            return;
        }

        //#Golden Skins
        if (item_name == "no_ads" || item_name == merchandise.GoldenSkins.Name)
        {
            // The "no_ads" product and the golden skins pack grant the same things: ads switched
            // off, banners hidden, three fixed skins unlocked and both shops refreshed to show the
            // new state.
            PSDKManager.noAds = true;
            PSDKManager.Instance.hideBanners();

            ItemManager.unlock(SkinType.Potus);
            ItemManager.unlock(SkinType.Vlad);
            ItemManager.unlock(SkinType.KimNukeOn);

            SkinShop.Instance.Refresh();
            SausageShop.Instance.Refresh();

            LogFlurry.iap_purchase_completed(e.purchasedProduct);
            LogDNA.transactionBoughtGoldenSkinsPack(e.purchasedProduct);
            return;
        }

        //#No Ads
        if (item_name == merchandise.NoAds.Name)
        {
            // Unlike the branches above, this one does not return, so the timed-offer check below
            // still runs for the same name.
            PSDKManager.noAds = true;
            PSDKManager.Instance.hideBanners();

            LogDNA.transactionBoughtNoAds(e.purchasedProduct);
        }

        //#Timed Bundles
        var timedOption = merchandise.FindTimed().FirstOrDefault(element => element.IAP.Name == item_name);
        // The first timed offer whose IAP name matches is marked expired, then each of its reward
        // fields is applied in turn.
        if(timedOption != null)
        {
            timedOption.SetExpired();

            //Apply rewards from bundle
            var reward = timedOption.Reward;

            if(reward.NoAds)
            {
                PSDKManager.noAds = true;
                PSDKManager.Instance.hideBanners();
            }

            if(reward.Coins > 0)
            {
                Player.coins += reward.Coins;
            }

            foreach(var element in reward.Skins)
            {
                ItemManager.unlock(element);
            }

            foreach(var element in reward.Sausages)
            {
                ItemManager.unlock(element);
            }

            // A DoubleCoins reward is granted by activating the piggy bank, the same call the
            // piggy bank purchase makes.
            if(reward.DoubleCoins)
            {
                PiggyBankManager.Instance.Activate();
            }

            LogDNA.transactionBoughtTimedOffer(e.purchasedProduct, timedOption);
        }
    }

    /// <summary>
    /// Returns 300 or 1000 for the two coin pack ids and -1 for anything else; the caller tests for
    /// a value above 0.
    /// </summary>
    private static int FindCoinsAmount(string item_name)
    {
        switch(item_name)
        {
            case "small_coin_pack":
                return 300;

            case "big_coin_pack":
                return 1000;

            default:
                return -1;
        }
    }

    /// <summary>
    /// Maps each single-skin product id to its skin; SkinType.None tells the caller the name is not
    /// a skin bundle.
    /// </summary>
    private static SkinType FindSkinBundle(string item_name)
    {
        switch (item_name)
        {
            case "potato":
                return SkinType.PotatoHead;

            case "ninja":
                return SkinType.Ninja;

            case "robot":
                return SkinType.Robot;

            case "knight":
                return SkinType.Knight;

            case "carrot":
                return SkinType.Carrot;

            case "plumber":
                return SkinType.Plumber;

            case "skeleton":
                return SkinType.Skeleton;

            case "chocolate":
                return SkinType.Chocolate;

            default:
                return SkinType.None;
        }
    }

    /// <summary>
    /// Besides unlocking the skin, a skin bundle also switches ads off and hides banners.
    /// </summary>
    private void HandleSkinBundlePurchased(SkinType skin, Product product)
    {
        PSDKManager.noAds = true;
        PSDKManager.Instance.hideBanners();

        ItemManager.unlock(skin);

        LogDNA.transactionBoughtSkinBundle(product, skin);
    }

    /// <summary>
    /// Grants nothing; it only clears the touch block and notifies listeners with false.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        GameplayUI.Instance.TouchBlock.SetLoggedActive(false);

        if (onPurchase != null)
            onPurchase(i, false);
    }

    /// <summary>
    /// Rounds the store's localized price up to a whole number, so 0.99 gives 1 and 4.01 gives 5.
    /// Returns -1 when offline, before initialization or for an unknown id.
    /// </summary>
    public int getRoundedPrice(string item_id) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return -1;
        }
        if (controller == null) {
            return -1;
        }
        Product productByID = this.controller.products.WithID(item_id);
        if (productByID == null) {
            return -1;
        }
        return Mathf.CeilToInt((float)productByID.metadata.localizedPrice);
    }

    /// <summary>
    /// Returns the store-formatted price string, or the localized "unavailable" text in the same
    /// three cases where getRoundedPrice returns -1.
    /// </summary>
    public string getPrice(string item_id) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return GameTextData.Instance.unavailable.GetCurrent();
        }
        if (controller == null) {
            return GameTextData.Instance.unavailable.GetCurrent();
        }
        Product productByID = this.controller.products.WithID(item_id);
        return productByID == null ? GameTextData.Instance.unavailable.GetCurrent() : productByID.metadata.localizedPriceString;
    }

    /// <summary>
    /// Returns null when offline or before initialization; otherwise it returns whatever WithID
    /// finds for the id.
    /// </summary>
    public Product GetProduct(string iap_id) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return null;
        }
        if (controller != null) {
            return this.controller.products.WithID(iap_id);
        }
        return null;
    }

    /// <summary>
    /// Returns the store-specific id for the running platform, or an empty string before
    /// initialization or for an unknown id. Unlike the price methods, it does not check
    /// connectivity.
    /// </summary>
    public string getStoreID(string id) {
        string result = string.Empty;
        if (controller != null) {
            Product productByID = this.controller.products.WithID(id);
            if (productByID != null) {
                result = productByID.definition.storeSpecificId;
            }
        }
        return result;
    }

    /// <summary>
    /// Ownership is judged by whether the store's product currently has a receipt; the result is
    /// false before initialization or for an unknown name.
    /// </summary>
    public bool CheckProductBought(IAP item)
    {
        if (controller == null)
            return false;

        var p = this.controller.products.WithID(item.Name);
        return p != null && p.hasReceipt;
    }

    /// <summary>
    /// Same receipt check as the overload above, but takes the product id directly.
    /// </summary>
    public bool CheckProductBought(string iap_id)
    {
        if (controller == null)
            return false;

        Product product = controller.products.WithID(iap_id);
        return product != null && product.hasReceipt;
    }

    /// <summary>
    /// Does nothing before initialization. Otherwise it records the click and starts the store
    /// purchase, whose result comes back through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void buy(string id) {
        if (controller == null) {
            return;
        }

        LogFlurry.iap_purchase(id);
        LogDNA.iapItemClicked(id);

        controller.InitiatePurchase(id);
    }

    public void restorePurchase() {
    }
}
