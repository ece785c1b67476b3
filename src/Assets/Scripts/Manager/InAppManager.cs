/*
 * Runs in-app purchasing for the game through Unity IAP. Start registers every SKU from the
 * inspector list and starts store initialization, and OnInitialized keeps the controller and
 * extension provider in static fields that every other store call checks first. A purchase begins
 * in PurchaseProduct, which stores the pack code, status, sale flag and result callback in fields,
 * because the store answers later through ProcessPurchase or OnPurchaseFailed and those fields are
 * the only link back to the request. ProcessPurchase validates the receipt, grants goods through
 * AddItem, adds VIP points looked up by SKU position, opens the reward popup and reports
 * analytics. On Apple platforms a restore reaches OnRestoreTransactions, which maps owned products
 * back to unlock flags by fixed SKU positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ABIPlugins;
using Localization;
using UnityEngine;
// 3 thư viện bên dưới dành cho purchase
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;


/// <summary>
/// Implements IStoreListener, so Unity IAP calls OnInitialized, OnInitializeFailed, ProcessPurchase
/// and OnPurchaseFailed on this object once it is passed to UnityPurchasing.Initialize in Start.
/// </summary>
public class InAppManager : Singleton<InAppManager>, IStoreListener
{
    // support mua hàng ………………………………………….
    private bool _isInitialized;
    // cho biết việc mua hàng có thành công k – xử lý sau mua hang trong Unibill

    private Action<PurchaseCallBack> inAppCallback;

    /// <summary>
    /// Public key handed to the Google Play configuration in Start; as a public MonoBehaviour field
    /// it is serialized and filled in from the inspector.
    /// </summary>
    public string lincenseKey;
    /// <summary>
    /// Product IDs in a fixed order that three places depend on: Start derives each product type
    /// from the index, the VIP step reads valueVip at the same index, and OnRestoreTransactions
    /// compares against fixed positions, so reordering or inserting entries changes all three.
    /// </summary>
    public List<string> skuListAndroid;

    /// <summary>
    /// Holds the first receipt from the validator in ProcessPurchase and is overwritten by each
    /// validated purchase.
    /// </summary>
    private IPurchaseReceipt receiptProduct;
    /// <summary>
    /// Static, so the controller stored by OnInitialized is shared by every instance;
    /// IsInitialized, PurchaseProduct and the price and description lookups all test it before use.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    /// <summary>
    /// RestorePurchases fetches the Apple extension from this provider, so restore needs it as well
    /// as the controller.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific 

    private ProductMetadata m_ProductMetadata;

    // validate purchase has been approved
    private int coin;
    /// <summary>
    /// Purchase context written by PurchaseProduct together with the pack code in coin; AddItem
    /// reads status, code and sale flag only when the store confirms, so a second PurchaseProduct
    /// before the first completes replaces the context the first one is delivered with.
    /// </summary>
    private IapStatus iapStatus;
    private bool packSale;
    /// <summary>
    /// Raised by RestorePurchases; the next success path that reaches the VIP step clears it and
    /// adds no VIP points for that purchase.
    /// </summary>
    private bool isClickRestore;

    /// <summary>
    /// VIP points per product, read at the same index as the matching SKU in skuListAndroid; the
    /// array must have at least as many entries as that list, or the lookup in the VIP step throws
    /// IndexOutOfRangeException.
    /// </summary>
    int[] valueVip = new int[]
    {
        10, 20, 5, 4, 20, 7, 30, 1, 20, 7, 1, 20, 2, 10, 5, 10, 10, 3, 50, 2, 20, 10, 10, 8, 3, 3,
        5, 15, 7, 2, 2, 6, 20, 10, 30, 10, 8, 1, 15, 20, 6, 10, 3, 10, 20, 5, 4, 15, 50, 5, 30, 4, 5,
        1, 3, 5, 10, 20, 1, 1, 2, 5, 10, 50, 40, 150, 100, 100, 70, 30, 20, 20, 5, 10, 40, 5, 10, 15, 25, 50,
        20, 30, 30, 10, 50, 10, 7, 20, 20, 10, 5, 10, 20, 5, 10, 20, 2, 5, 10, 20, 50, 100, 2, 5, 10, 20, 50,
        100, 100, 100, 10, 20, 30, 2, 50, 12, 25, 10, 5, 100, 40, 20, 10, 3, 3, 3, 40, 75, 30, 40, 30
    };

    /// <summary>
    /// Ascending thresholds for the VIP level: the level is the index of the first threshold the
    /// point total is still below, or the array length once the total reaches the last threshold.
    /// </summary>
    int[] _pointVipMax = {1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 1500, 2000};

    void OnEnable()
    {
        if (IsInitialized())
        {
            return;
        }
    }

    /// <summary>
    /// Ready only after OnInitialized has stored both references; after OnInitializeFailed they
    /// stay null and this keeps returning false.
    /// </summary>
    bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    // Use this for initialization
    void Start()
    {
        // Keeps the manager's object alive across scene loads, so the listener registered with
        // Unity IAP below goes on receiving callbacks after a scene change.
        DontDestroyOnLoad(this);
        // The builder collects the product catalogue and the per-store settings that
        // UnityPurchasing.Initialize uses at the end of Start.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Turns on the mock billing system in the Microsoft store configuration.
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;
        // Google Play receives the public key from the inspector field before any product is
        // added.
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(lincenseKey);

        // CONSUMABLE: standard android purchase 
        for (int i = 0; i < skuListAndroid.Count; i++)
        {
            // The product type depends only on the index: 0 to 17 consumable, 18 to 35
            // non-consumable, 36 and above subscription; index 20, for example, is registered as
            // non-consumable.
            if (i < 18)
            {
                builder.AddProduct(skuListAndroid[i], ProductType.Consumable);
            }
            else if (i < 36)
            {
                builder.AddProduct(skuListAndroid[i], ProductType.NonConsumable);
            }
            else
            {           
                builder.AddProduct(skuListAndroid[i], ProductType.Subscription);
            }
        }
     
 
        // Initialization runs asynchronously; until OnInitialized arrives, purchases, restores and
        // lookups take their not-initialized paths.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Asks the Apple store to replay owned transactions; the outcome arrives in
    /// OnRestoreTransactions, and restored purchases can also be delivered through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        // Raised before the readiness and platform checks, so it stays set even when the restore
        // fails or is not supported; only a later success path clears it.
        isClickRestore = true;
        BPDebug.LogMessage("RestorePurchases Click ...", false);
        if (!IsInitialized())
        {
            BPDebug.LogMessage(
                "RestorePurchases FAIL. Not initialized.", false);
            return;
        }

        // Restore is only requested on iPhone and macOS players; every other platform gets the
        // localized failure dialog and a log line.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            BPDebug.LogMessage(
                "RestorePurchases started ...", false);
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Runs asynchronously; OnRestoreTransactions receives whether the restore request as a
            // whole succeeded.
            apple.RestoreTransactions(OnRestoreTransactions);
        }
        else
        {
            SingletonPopup<DialogConfirm>.Instance.Show(
                Localization.LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_restore_purchase_failded),
                null, null);
            BPDebug.LogMessage(
                "RestorePurchases FAIL. Not supported on this platform. Current = " +
                Application.platform, false);
        }
    }

    static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    /// <summary>
    /// Starts buying sku. mCoin is a pack code, or in one branch a gold amount, that AddItem
    /// interprets according to miapStatus; isSale chooses which purchase counter the zero-status
    /// packs update and enables x2Crystal doubling for gem packs.
    /// </summary>
    public void PurchaseProduct(string sku, int mCoin, IapStatus miapStatus, Action<PurchaseCallBack> callback, bool isSale = true)
    {
        // Stored before the readiness check because the store reports back later through
        // ProcessPurchase, which only sees the product and not these arguments.
        this.packSale = isSale;
        this.iapStatus = miapStatus;
        this.coin = mCoin;
        this.inAppCallback = callback;

        if (IsInitialized())
        {
            // WithID returns null for a SKU that Start did not register.
            Product product = m_StoreController.products.WithID(sku);

            if (product != null && product.availableToPurchase)
            {
                BPDebug.LogMessage(
                    String.Format("Purchasing product asychronously: '{0}'", product.definition.id), false);
                // The result arrives later: ProcessPurchase on success, OnPurchaseFailed
                // otherwise.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // Neither this path nor the not-initialized one invokes the callback, so the
                // caller receives no result for these cases.
                BPDebug.LogMessage(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase",
                    false);
            }
        }
        else
        {
            BPDebug.LogMessage("BuyProductID FAIL. Not initialized.", false);
        }

    }


    /// <summary>
    /// Called by Unity IAP when initialization succeeds; from here on IsInitialized returns true
    /// and lookups read live product metadata.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.       
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// The static references stay null, so every later call takes its not-initialized path.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        BPDebug.LogMessage(
            "OnInitializeFailed InitializationFailureReason:" + error, false);
    }

    /// <summary>
    /// Repeats the post-purchase steps of ProcessPurchase for a product ID without any receipt:
    /// purchase counter, VIP points and level, popups and the callback. Unlike ProcessPurchase it
    /// grants no items through AddItem and sends no revenue analytics, and it updates the counter
    /// whether or not a callback is set.
    /// </summary>
    private void TestPurchaseSuccess(string purchase_purchasedProduct_definition_id)
    {
        // Level before this purchase; it is compared with the level after the VIP update to decide
        // whether level-change events are logged.
        int oldVipLevel = DecodeData.Get(GAMESTATE.VIP, 0);
        DailyQuestManager.UpdateData(1, TypeDailyQuest.PVP, 27);
        //Set lần đầu tiên ấn buy của player
        if (oldVipLevel == 0)
        {
            // Luu lần đâu tiên iap
            PlayerPrefs.SetInt("TimesPurchase", 1);
        }
        else
        {
            // The counter only advances once a first purchase at VIP level 0 has started it; a
            // player above level 0 whose counter is still 0 stays at 0.
            if (PlayerPrefs.GetInt("TimesPurchase", 0) != 0)
            {
                int timesIap = PlayerPrefs.GetInt("TimesPurchase", 0);
                timesIap = timesIap + 1;
                PlayerPrefs.SetInt("TimesPurchase", timesIap);
            }
        }

        // Stays 0 when the restore flag is set or the SKU is not in the list, so the popup then
        // shows 0 points.
        int vipPointTake = 0;
        if (!isClickRestore)
        {
            if (inAppCallback != null)
            {
                int vip = DecodeData.Get(GAMESTATE.VIP_POINT, 0);
                // Scans the whole list without stopping at the first match; a SKU listed twice
                // would add points for each match and report the last one.
                for (int i = 0; i < skuListAndroid.Count; i++)
                {
                    if (skuListAndroid[i] == purchase_purchasedProduct_definition_id)
                    {
                        vip = vip + valueVip[i];
                        vipPointTake = valueVip[i];
                    }
                }
                DecodeData.Set(GAMESTATE.VIP_POINT, vip);

                // Finds the new level: a total of 7 passes thresholds 1, 2 and 5 and stops at 10,
                // calling SetVip(3, 12); a total of 2000 or more reaches the last index and calls
                // SetVip(12, 12).
                for (int j = 0; j < _pointVipMax.Length; j++)
                {
                    if (vip < _pointVipMax[j])
                    {
                        Singleton<ItemManager>.Instance.SetVip(j, _pointVipMax.Length);
                        break;
                    }
                    else
                    {
                        if (j == (_pointVipMax.Length - 1))
                        {
                            Singleton<ItemManager>.Instance.SetVip(_pointVipMax.Length, _pointVipMax.Length);
                        }
                    }
                }

                // Read back after SetVip, so the comparison uses whatever level SetVip stored.
                int newVipLevel = DecodeData.Get(GAMESTATE.VIP, 0);
                if (newVipLevel != oldVipLevel)
                {
                    // AppsFlyer events exist only for reaching levels 2, 3 and 4, while every
                    // level change, including other levels, logs a Firebase event named after the
                    // new level.
                    if (newVipLevel == 2)
                    {
                        SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_2");
                    }
                    else if (newVipLevel == 3)
                    {
                        SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_3");
                    }
                    else if (newVipLevel == 4)
                    {
                        SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_4");
                    }

                    Firebase.Analytics.FirebaseAnalytics.LogEvent("VIP-" + newVipLevel);
                }
            }
        }
        else
        {
            // Clearing here limits the restore skip to this one purchase.
            isClickRestore = false;
        }

        // A new result object per purchase; success is true on this path and cancel is not set.
        PurchaseCallBack resultCallBack = new PurchaseCallBack();
        resultCallBack.success = true;
        resultCallBack.vipPoint = vipPointTake;

        // Checks the offer popups in a fixed order: the first open one is hidden and the VIP point
        // dialog is shown from its hide completion action; when none is open the dialog is shown
        // directly.
        if (ItemManager.isStarterPackShow)
        {
            SingletonPopup<UIRecommendStartpack>.Instance.Hide(() => { SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake); });
        }
        else if (ItemManager.isSaleInappShow)
        {
            SingletonPopup<DialogSaleItem>.Instance.Hide(() =>
            {
                SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
            });
        }
        else if (ItemManager.isSubcriptionShow)
        {
            SingletonPopup<UiSubscription>.Instance.Hide(() =>
            {
                SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
            });
        }
        else if (ItemManager.isBestSaleShow)
        {
            SingletonPopup<UIBestSale>.Instance.Hide(() =>
            {
                SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
            });
        }
        else
        {
            SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
        }
        

        // Invoked right after the Hide call returns, independent of when the completion action
        // shows the dialog.
        inAppCallback.Invoke(resultCallBack);
    }


    /// <summary>
    /// Unity IAP calls this for every purchase the store confirms, including ones replayed by a
    /// restore. Items, counters, VIP points, popups and analytics follow only a receipt that
    /// validates locally; the single return reports Complete either way, so the store treats the
    /// transaction as finished even when validation failed and nothing was granted.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchase)
    {
        string receipt = purchase.purchasedProduct.receipt;

        // Only the IAPSecurityException catch below turns this false; other exceptions thrown
        // during validation are not caught in this method.
        bool validPurchase = true; // Presume valid for platforms with no R.V.
        // Signatures are checked against the key data from GooglePlayTangle and AppleTangle and
        // against the application identifier of the running app.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(purchase.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            BPDebug.LogMessage("Length Of Receipt" + result.Length, false);
            // Only the first entry is kept in receiptProduct; the loop below logs the product ID,
            // purchase date and transaction ID of every entry.
            receiptProduct = result[0];

            BPDebug.LogMessage("Receipt is valid. Contents:", false);
            foreach (IPurchaseReceipt productReceipt in result)
            {
                BPDebug.LogMessage(productReceipt.productID, false);
                BPDebug.LogMessage(productReceipt.purchaseDate.ToString(), false);
                BPDebug.LogMessage(productReceipt.transactionID, false);
            }
        }
        catch (IAPSecurityException)
        {
            // An invalid receipt leaves validPurchase false, which skips the entire grant block
            // below.
            BPDebug.LogMessage("Invalid receipt, not unlocking content", false);
            validPurchase = false;
        }
        if (validPurchase)
        {
            BPDebug.LogMessage("purchaseSucceededEvent:" + purchase, false);
            // Purchase analytics and the daily-quest update happen before AddItem and do not
            // depend on a callback being set.
            Singleton<AnalysticManager>.Instance.IAP(purchase.purchasedProduct.definition.id);
            DailyQuestManager.UpdateData(1, TypeDailyQuest.PVP, 27);

            // mua gem  
            AddItem(coin);

            // AddItem has already granted the goods before this check, so a purchase without a
            // stored callback still delivers items but skips the counter, VIP points, popups,
            // callback and revenue analytics.
            if (inAppCallback != null)
            {
                //Set lần đầu tiên ấn buy của player
                int oldVipLevel = DecodeData.Get(GAMESTATE.VIP, 0);
                // At VIP level 0 the purchase counts as the first: the counter restarts at 1 and
                // first-purchase analytics fire; above level 0 a started counter advances, for
                // example 3 becomes 4 and that number is passed to IapTimes.
                if (oldVipLevel == 0)
                {
                    Singleton<AnalysticManager>.Instance.IapTimes(purchase.purchasedProduct.definition.id, 1);

                    // Luu lần đâu tiên iap
                    PlayerPrefs.SetInt("TimesPurchase", 1);
                    //set cac bien dem first iap
                    Singleton<AnalysticManager>.Instance.FirstIap(purchase.purchasedProduct.definition.id);
                    // The day-one event needs dayReturn at most 1 and the Pass3Days preference
                    // still 0.
                    if (HomeController.dayReturn <= 1)
                    {
                        if (PlayerPrefs.GetInt("Pass3Days", 0) == 0)
                        {
                            // log làn đầu mua day đầu tiên
                            Firebase.Analytics.FirebaseAnalytics.LogEvent("Day1InAppGame", "SKU",
                                purchase.purchasedProduct.definition.id);
                        }
                    }
                }
                else
                {
                    if (PlayerPrefs.GetInt("TimesPurchase", 0) != 0)
                    {
                        int timesIap = PlayerPrefs.GetInt("TimesPurchase", 0);
                        timesIap = timesIap + 1;
                        Singleton<AnalysticManager>.Instance.IapTimes(purchase.purchasedProduct.definition.id,
                            timesIap);
                        PlayerPrefs.SetInt("TimesPurchase", timesIap);
                    }
                }

                int vipPointTake = 0;
                // While a restore is in progress no VIP points are added and the flag is reset in
                // the else branch.
                if (!isClickRestore)
                {
                    int vip = DecodeData.Get(GAMESTATE.VIP_POINT, 0);
                    for (int i = 0; i < skuListAndroid.Count; i++)
                    {
                        if (skuListAndroid[i] == purchase.purchasedProduct.definition.id)
                        {
                            // vip accumulates onto the stored total, while vipPointTake keeps only
                            // this purchase's share for the popup and the callback result.
                            vip = vip + valueVip[i];
                            vipPointTake = valueVip[i];
                        }
                    }

                    DecodeData.Set(GAMESTATE.VIP_POINT, vip);


                    // A total of 35 runs past 1, 2, 5, 10 and 20 and stops at index 5, where 35 is
                    // below 50, so SetVip(5, 12) is called.
                    for (int j = 0; j < _pointVipMax.Length; j++)
                    {
                        if (vip < _pointVipMax[j])
                        {
                            Singleton<ItemManager>.Instance.SetVip(j, _pointVipMax.Length);
                            break;
                        }
                        else
                        {
                            if (j == (_pointVipMax.Length - 1))
                            {
                                Singleton<ItemManager>.Instance.SetVip(_pointVipMax.Length, _pointVipMax.Length);
                            }
                        }
                    }

                    // Level after SetVip; an unchanged level logs no events at all.
                    int newVipLevel = DecodeData.Get(GAMESTATE.VIP, 0);
                    if (newVipLevel != oldVipLevel)
                    {
                        if (newVipLevel == 2)
                        {
                            SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_2");
                        }
                        else if (newVipLevel == 3)
                        {
                            SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_3");
                        }
                        else if (newVipLevel == 4)
                        {
                            SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_4");
                        }
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("VIP-" + newVipLevel);
                    }
                }
                else
                {
                    isClickRestore = false;
                }

                PurchaseCallBack resultCallBack = new PurchaseCallBack();
                resultCallBack.success = true;
                resultCallBack.vipPoint = vipPointTake;
                // Same popup order as the other success paths: starter pack, sale item,
                // subscription, best sale, then the plain dialog.
                if (ItemManager.isStarterPackShow)
                {
                    SingletonPopup<UIRecommendStartpack>.Instance.Hide(() => { SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake); });
                }
                else if (ItemManager.isSaleInappShow)
                {
                    SingletonPopup<DialogSaleItem>.Instance.Hide(() =>
                    {
                        SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
                    });
                }
                else if (ItemManager.isSubcriptionShow)
                {
                    SingletonPopup<UiSubscription>.Instance.Hide(() =>
                    {
                        SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
                    });
                }
                else if (ItemManager.isBestSaleShow)
                {
                    SingletonPopup<UIBestSale>.Instance.Hide(() =>
                    {
                        SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
                    });
                }
                else
                {
                    SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
                }

                // The caller's handler runs before analytics, so a failure in the tracking block
                // below cannot stop the result from reaching it.
                inAppCallback.Invoke(resultCallBack);

                // Tracking errors are logged and swallowed here so they do not escape
                // ProcessPurchase and prevent it from returning a result.
                try
                {
                    string purchaseId = purchase.purchasedProduct.definition.id;
                    // localizedPrice is a decimal in the store currency; it goes to AppsFlyer as
                    // text and to Facebook cast to float, without conversion between currencies.
                    decimal cost = purchase.purchasedProduct.metadata.localizedPrice;
                    string currency = purchase.purchasedProduct.metadata.isoCurrencyCode;
                    string featureDiscription = purchase.purchasedProduct.metadata.localizedDescription;

                    // Builds the AppsFlyer purchase event with the product ID, price and ISO
                    // currency code taken from store metadata.
                    TrackAppflyerPurchase(purchaseId, cost, currency);

                    // Firebase purchased
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("Inapp", purchaseId, 1);

                    BPDebug.LogMessage("Price" + cost + " Currentcy Code" + currency, false);
                    // Facebook
                    SingletonGame<FBManager>.Instance.PushPurchaseEventFB((float)cost, currency, purchaseId, featureDiscription);
                }
                catch (Exception e)
                {
                    BPDebug.LogMessage(e.ToString(), false);
                }
            }
        }


        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Carries the same steps as the valid branch of ProcessPurchase, minus receipt validation and
    /// the processing result; it depends on the same stored coin, status, sale flag and callback
    /// from PurchaseProduct.
    /// </summary>
    void DoneInapp(PurchaseEventArgs purchase)
    {
        BPDebug.LogMessage("purchaseSucceededEvent:" + purchase, false);
        Singleton<AnalysticManager>.Instance.IAP(purchase.purchasedProduct.definition.id);
        // Same daily-quest update as ProcessPurchase, made before AddItem and whether or not a
        // callback is stored.
        DailyQuestManager.UpdateData(1, TypeDailyQuest.PVP, 27);

        // mua gem  
        AddItem(coin);


        // Only a registered callback unlocks the counter, VIP, popup and analytics steps; AddItem
        // above runs either way.
        if (inAppCallback != null)
        {
            //Set lần đầu tiên ấn buy của player
            int oldVipLevel = DecodeData.Get(GAMESTATE.VIP, 0);
            // Level 0 marks the first purchase, restarting the counter at 1 and firing the
            // first-purchase and possible day-one events.
            if (oldVipLevel == 0)
            {
                Singleton<AnalysticManager>.Instance.IapTimes(purchase.purchasedProduct.definition.id, 1);

                // Luu lần đâu tiên iap
                PlayerPrefs.SetInt("TimesPurchase", 1);
                //set cac bien dem first iap
                Singleton<AnalysticManager>.Instance.FirstIap(purchase.purchasedProduct.definition.id);
                if (HomeController.dayReturn <= 1)
                {
                    if (PlayerPrefs.GetInt("Pass3Days", 0) == 0)
                    {
                        // log làn đầu mua day đầu tiên
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("Day1InAppGame", "SKU",
                            purchase.purchasedProduct.definition.id);
                    }
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("TimesPurchase", 0) != 0)
                {
                    int timesIap = PlayerPrefs.GetInt("TimesPurchase", 0);
                    timesIap = timesIap + 1;
                    Singleton<AnalysticManager>.Instance.IapTimes(purchase.purchasedProduct.definition.id,
                        timesIap);
                    PlayerPrefs.SetInt("TimesPurchase", timesIap);
                }
            }

            int vipPointTake = 0;
            // The restore flag suppresses VIP points for exactly one purchase and is cleared in
            // the else branch.
            if (!isClickRestore)
            {
                int vip = DecodeData.Get(GAMESTATE.VIP_POINT, 0);
                for (int i = 0; i < skuListAndroid.Count; i++)
                {
                    if (skuListAndroid[i] == purchase.purchasedProduct.definition.id)
                    {
                        vip = vip + valueVip[i];
                        vipPointTake = valueVip[i];
                    }
                }

                DecodeData.Set(GAMESTATE.VIP_POINT, vip);

                // Threshold walk as elsewhere: a total of 0 stops at the first threshold and sets
                // level 0.
                for (int j = 0; j < _pointVipMax.Length; j++)
                {
                    if (vip < _pointVipMax[j])
                    {
                        Singleton<ItemManager>.Instance.SetVip(j, _pointVipMax.Length);
                        break;
                    }
                    else
                    {
                        if (j == (_pointVipMax.Length - 1))
                        {
                            Singleton<ItemManager>.Instance.SetVip(_pointVipMax.Length, _pointVipMax.Length);
                        }
                    }
                }

                // Compared with the level read before SetVip; only a change triggers AppsFlyer and
                // Firebase events.
                int newVipLevel = DecodeData.Get(GAMESTATE.VIP, 0);
                if (newVipLevel != oldVipLevel)
                {
                    if (newVipLevel == 2)
                    {
                        SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_2");
                    }
                    else if (newVipLevel == 3)
                    {
                        SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_3");
                    }
                    else if (newVipLevel == 4)
                    {
                        SingletonGame<FBManager>.Instance.AppsFlyerTrackEvent("Vip_4");
                    }

                    Firebase.Analytics.FirebaseAnalytics.LogEvent("VIP-" + newVipLevel);
                }
            }
            else
            {
                isClickRestore = false;
            }

            PurchaseCallBack resultCallBack = new PurchaseCallBack();
            resultCallBack.success = true;
            resultCallBack.vipPoint = vipPointTake;

            // The open offer popup is closed before the VIP dialog appears; without one the dialog
            // opens at once.
            if (ItemManager.isStarterPackShow)
            {
                SingletonPopup<UIRecommendStartpack>.Instance.Hide(() => { SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake); });
            }
            else if (ItemManager.isSaleInappShow)
            {
                SingletonPopup<DialogSaleItem>.Instance.Hide(() =>
                {
                    SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
                });
            }
            else if (ItemManager.isSubcriptionShow)
            {
                SingletonPopup<UiSubscription>.Instance.Hide(() =>
                {
                    SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
                });
            }
            else if (ItemManager.isBestSaleShow)
            {
                SingletonPopup<UIBestSale>.Instance.Hide(() =>
                {
                    SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
                });
            }
            else
            {
                SingletonPopup<DialogGetVipPoint>.Instance.Show(vipPointTake);
            }

            // The callback runs before analytics and always reports success on this path.
            inAppCallback.Invoke(resultCallBack);
            // Exceptions from the trackers are logged rather than thrown to the caller of
            // DoneInapp.
            try
            {
                string purchaseId = purchase.purchasedProduct.definition.id;
                decimal cost = purchase.purchasedProduct.metadata.localizedPrice;
                string currency = purchase.purchasedProduct.metadata.isoCurrencyCode;
                string featureDiscription = purchase.purchasedProduct.metadata.localizedDescription;


                TrackAppflyerPurchase(purchaseId, cost, currency);

                // Firebase purchased
                Firebase.Analytics.FirebaseAnalytics.LogEvent("Inapp", purchaseId, 1);

                BPDebug.LogMessage("Price" + cost + " Currentcy Code" + currency, false);
                // Facebook
                SingletonGame<FBManager>.Instance.PushPurchaseEventFB((float)cost, currency, purchaseId, featureDiscription);
            }
            catch (Exception e)
            {
                BPDebug.LogMessage(e.ToString(), false);
            }
        }
    }



    /// <summary>
    /// Sends one AppsFlyer purchase event with revenue, product ID, currency and a quantity fixed
    /// at "1"; revenue comes from decimal.ToString with the current culture, so some locales write
    /// a comma as the decimal separator.
    /// </summary>
    public void TrackAppflyerPurchase(string purchaseId, decimal cost, string currency)
    {
        Dictionary<string, string> purchaseRichEvent = new Dictionary<string, string>();
        purchaseRichEvent.Add("af_revenue", cost.ToString());
        purchaseRichEvent.Add("af_content_id", purchaseId);
        purchaseRichEvent.Add("af_currency", currency);
        purchaseRichEvent.Add("af_quantity", "1");
        AppsFlyer.trackRichEvent("af_purchase", purchaseRichEvent);
    }


    /// <summary>
    /// Returns the store's formatted price string for sku, or null when the store is not ready or
    /// the SKU is unknown, so callers must handle null.
    /// </summary>
    public string GetPrice(string sku)
    {
        if (m_StoreController == null)
        {
            return null;
        }

        var product = m_StoreController.products.WithID(sku);
        if (product != null)
        {
            string res = product.metadata.localizedPriceString;
            return res;
        }
        else
            return null;
    }

    /// <summary>
    /// Numeric price converted from decimal to float; 0 is returned when the store is not ready or
    /// the SKU is unknown, which looks the same as a zero price.
    /// </summary>
    public float GetPriceValue(string sku)
    {
        if (m_StoreController == null)
        {
            return 0;
        }

        var product = m_StoreController.products.WithID(sku);
        if (product != null)
        {
            decimal res = product.metadata.localizedPrice;
            return (float) res;
        }

        else
            return 0;
    }

    /// <summary>
    /// Falls back to the text "UnKnow" when the store is not ready or the SKU is unknown; the
    /// currency code is logged as a side effect of a successful lookup.
    /// </summary>
    public string GetDescription(string sku)
    {
        if (m_StoreController == null)
        {
            return "UnKnow";
        }

        var product = m_StoreController.products.WithID(sku);
        if (product != null)
        {
            BPDebug.LogMessage("CurrentCode........." + product.metadata.isoCurrencyCode, false);
            return product.metadata.localizedDescription;
        }
        else
        {
            BPDebug.LogMessage("Product NUll null.........", false);
            return "UnKnow";
        }
    }

    /// <summary>
    /// Falls back to "USD" when the store is not ready or the SKU is unknown, otherwise returns the
    /// store's ISO currency code.
    /// </summary>
    public string GetCurrencyCode(string sku)
    {
        if (m_StoreController == null)
        {
            return "USD";
        }

        var product = m_StoreController.products.WithID(sku);
        if (product != null)
        {
            BPDebug.LogMessage("CurrentCode........." + product.metadata.isoCurrencyCode, false);
            return product.metadata.isoCurrencyCode;
        }
        else
        {
            BPDebug.LogMessage("Product NUll null.........", false);
            return "USD";
        }
    }

    /// <summary>
    /// Reports failure to the stored callback with success false; cancel is true only for
    /// PurchaseFailureReason.UserCancelled and false for every other reason.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        BPDebug.LogMessage(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason), false);

        // Without a stored callback the failure is only logged.
        if (inAppCallback != null)
        {
            PurchaseCallBack resultCallBack = new PurchaseCallBack();
            resultCallBack.success = false;
            resultCallBack.cancel = false;
            if (failureReason == PurchaseFailureReason.UserCancelled)
            {
                resultCallBack.cancel = true;
            }
            inAppCallback.Invoke(resultCallBack);
        }
    }


    /// <summary>
    /// Delivers goods for the stored iapStatus, reading coin as a pack code within that status; in
    /// the BuyItem branch any code without its own case is a gold amount. Each case updates state
    /// through ItemManager, GoldInapp, DecodeData or PlayerPrefs and most open UIRewardAll with
    /// parallel arrays of item IDs and amounts. A status without a branch, or a code without a case
    /// where the switch has no default, grants nothing.
    /// </summary>
    void AddItem(int coin)
    {
        // support IAP reset free card offer
        if (this.iapStatus == IapStatus.BuyItem)
        {
            // Codes 0 to 17, 50 to 54 and 101 to 112 have cases here; any other value falls to the
            // default gold path.
            switch (coin)
            {
                case 0: // buy full pilot
                    BPDebug.LogMessage("ReceiveCard.........", false);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(4), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(6), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    int[] itemIdCard = new int[] { 17, 18, 19, 20 };
                    // A new int[4] is zero-filled, so all four entries are shown with amount 0.
                    int[] amountCard = new int[4];
                    UIRewardAll.instance.ShowItem(itemIdCard, amountCard, false);
                    // Every BuyItem pack that records a purchase uses SetCountNotSaleShow,
                    // whatever packSale holds.
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(0, true);
                    break;
                case 1: // buy all item phụ: i frame, verylow, low, high, magnet
                    // Each static count is raised first and its Update call follows, in that order
                    // for all five counts.
                    ItemManager.numPower += 10;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    ItemManager.numSuper += 10;
                    Singleton<ItemManager>.Instance.UpdateNumSuper(false);
                    ItemManager.numLife += 10;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    ItemManager.numBoom += 10;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    ItemManager.numShield += 10;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    // IDs and amounts are paired by position and must have the same length; here
                    // five IDs pair with five amounts of 10.
                    int[] itemIdAll = new int[] { 3, 4, 6, 7, 5 };
                    int[] amountAll = new int[] { 10, 10, 10, 10, 10 };
                    UIRewardAll.instance.ShowItem(itemIdAll, amountAll, false);
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(1, true);
                    break;
                case 2: // buy all star pack

                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    ItemManager.numBoom += 20;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    ItemManager.numShield += 20;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    // Gold is added through GoldInapp tagged as IAP, while the popup only displays
                    // the amount listed in the array.
                    Singleton<GoldInapp>.Instance.UpdateGold(200000, CollectGold.IAP);
                    int[] itemIdAllStarPack = new int[] { 20, 7, 5, 1 };
                    int[] amountAllStarPack = new int[] { 0, 20, 20, 200000 };
                    UIRewardAll.instance.ShowItem(itemIdAllStarPack, amountAllStarPack, false);
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(2, true);
                    break;
                case 3: // buy all add on
                    ItemManager.numPower += 5;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    ItemManager.numSuper += 5;
                    Singleton<ItemManager>.Instance.UpdateNumSuper(false);
                    ItemManager.numLife += 5;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    Singleton<GoldInapp>.Instance.UpdateGold(10000, CollectGold.IAP);
                    int[] itemIdAllAddon = new int[] { 3, 4, 6, 1 };
                    int[] amountAllAddon = new int[] { 5, 5, 5, 10000 };
                    UIRewardAll.instance.ShowItem(itemIdAllAddon, amountAllAddon, false);
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(3, true);
                    break;
                case 4: // buy ticket xd
                    // Adds 10 tickets, advances the matching daily quest and refreshes the
                    // UIMiniShip screen only when an instance exists.
                    Singleton<ItemManager>.Instance.SetTicketMiniship(10);
                    // mua vé xd
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, TaskType.MINI_SHIP_MINI_SHIP);
                    // quen tap
                    if (UIMiniShip.instance != null)
                    {
                        UIMiniShip.instance.SetInfo();
                    }
                    int[] itemIdTicket = new int[] { 34 };
                    int[] amountTicket = new int[] { 10 };
                    UIRewardAll.instance.ShowItem(itemIdTicket, amountTicket, false);
                    Singleton<AnalysticManager>.Instance.CollectTicket(10, CollectTicket.Inapp.ToString());
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(4, true);
                    break;
                case 5: // buy ship green
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(4), 1);
                    int[] itemIdgreen = new int[] { 17 };
                    int[] amountgreen = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdgreen, amountgreen, false);
                    break;
                case 6: // buy ship pruple
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
                    int[] itemIdpruple = new int[] { 18 };
                    int[] amountpruple = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdpruple, amountpruple, false);
                    break;
                case 7: // buy ship blue
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(6), 1);
                    int[] itemIdblue = new int[] { 19 };
                    int[] amountblue = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdblue, amountblue, false);
                    break;
                case 8: // buy ship orange
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    int[] itemIdOrange = new int[] { 20 };
                    int[] amountOrange = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdOrange, amountOrange, false);
                    break;
                case 9: // buy  boss starter pack
                    Singleton<ItemManager>.Instance.AddNormalChest(15, CollectChest.IAP);
                    Singleton<ItemManager>.Instance.AddEpicChest(15, CollectChest.IAP);
                    int[] itemIdBossStaters = new int[] { 24, 25 };
                    int[] amountBossStaters = new int[] { 15, 15 };
                    UIRewardAll.instance.ShowItem(itemIdBossStaters, amountBossStaters, false);
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(9, true);
                    break;
                case 10: //EventGold180
                    // Only sets the x2Gold preference and shows no reward popup;
                    // OnRestoreTransactions sets the same preference for two SKU positions.
                    PlayerPrefs.SetInt("x2Gold", 1);
                    break;
                case 11: // gold minipack
                    // Gold and crystals go through GoldInapp, while numBoom and numShield are
                    // raised on ItemManager before each Update call.
                    Singleton<GoldInapp>.Instance.UpdateGold(100000, CollectGold.IAP);
                    Singleton<GoldInapp>.Instance.UpdateCrystal(50, CollectCrystal.IAP);
                    ItemManager.numBoom += 5;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    ItemManager.numShield += 5;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    int[] itemId999 = new int[] { 1, 2, 33, 5 };
                    int[] amount999 = new int[] { 100000, 50, 5, 5 };
                    UIRewardAll.instance.ShowItem(itemId999, amount999, false);
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(11, true);
                    break;
                case 12: // gold suppackpack

                    break;
                case 13: // buy ship yulo
                    break;
                case 14: // gold maxpackpack
                    Singleton<GoldInapp>.Instance.UpdateGold(1000000, CollectGold.IAP);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(8), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                    int[] itemId8 = new int[] { 1, 21, 22 };
                    int[] amount8 = new int[] { 1000000, 0, 0 };
                    UIRewardAll.instance.ShowItem(itemId8, amount8, false);
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(14, true);
                    break;
                case 15: // buy ship goldapac 
                    Singleton<GoldInapp>.Instance.UpdateGold(1000000, CollectGold.IAP);
                    Singleton<GoldInapp>.Instance.UpdateCrystal(400, CollectCrystal.IAP);
                    ItemManager.numLife += 50;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    int[] itemId15 = new int[] { 1, 2, 6 };
                    int[] amount15 = new int[] { 1000000, 400, 50 };
                    UIRewardAll.instance.ShowItem(itemId15, amount15, false);
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(15, true);
                    break;
                case 16: // gold ship menancer
                    break;
                case 17: // 3card offer
                    // Each of the three card values is raised to SpaceShipData.resetCardPre only
                    // when below it; a value already at or above it stays as it is.
                    if (DecodeData.Get(GAMESTATE.CARD_POWER, 0) < SpaceShipData.resetCardPre)
                    {
                        DecodeData.Set(GAMESTATE.CARD_POWER, SpaceShipData.resetCardPre);
                    }

                    if (DecodeData.Get(GAMESTATE.CARD_DAMAGE, 0) < SpaceShipData.resetCardPre)
                    {
                        DecodeData.Set(GAMESTATE.CARD_DAMAGE, SpaceShipData.resetCardPre);
                    }

                    if (DecodeData.Get(GAMESTATE.CARD_SUPER_TIME, 0) < SpaceShipData.resetCardPre)
                    {
                        DecodeData.Set(GAMESTATE.CARD_SUPER_TIME, SpaceShipData.resetCardPre);
                    }

                    int[] itemIdCards = new int[] { 38, 39, 40 };
                    int[] amountCards = new int[3];
                    UIRewardAll.instance.ShowItem(itemIdCards, amountCards, false);

                    Singleton<ItemManager>.Instance.SetCountNotSaleShow(17, true);
                    break;

                case 50: // mua event coin 1
                    // Codes 50 to 54 add 400, 2000, 5000, 12000 and 40000 event coins through
                    // Manager and show the same amount; they record no purchase counter.
                    Singleton<Manager>.Instance.UpdateEventCoin(400);
                    int[] itemIdEventCoin = new int[] {26};
                    int[] amountEventCoin = new int[] {400};
                    UIRewardAll.instance.ShowItem(itemIdEventCoin, amountEventCoin, false);
                    break;
                case 51: // mua event coin 2
                    Singleton<Manager>.Instance.UpdateEventCoin(2000);
                    int[] itemIdEventCoin1 = new int[] {26};
                    int[] amountEventCoin1 = new int[] {2000};
                    UIRewardAll.instance.ShowItem(itemIdEventCoin1, amountEventCoin1, false);
                    break;
                case 52: // mua event coin 3
                    Singleton<Manager>.Instance.UpdateEventCoin(5000);
                    int[] itemIdEventCoin2 = new int[] {26};
                    int[] amountEventCoin2 = new int[] {5000};
                    UIRewardAll.instance.ShowItem(itemIdEventCoin2, amountEventCoin2, false);
                    break;
                case 53: // mua event coin 4
                    Singleton<Manager>.Instance.UpdateEventCoin(12000);
                    int[] itemIdEventCoin3 = new int[] {26};
                    int[] amountEventCoin3 = new int[] {12000};
                    UIRewardAll.instance.ShowItem(itemIdEventCoin3, amountEventCoin3, false);
                    break;
                case 54: // mua event coin 5
                    Singleton<Manager>.Instance.UpdateEventCoin(40000);
                    int[] itemIdEventCoin4 = new int[] {26};
                    int[] amountEventCoin4 = new int[] {40000};
                    UIRewardAll.instance.ShowItem(itemIdEventCoin4, amountEventCoin4, false);
                    break;

                // mua item phụ
                case 101: // mua lv 1 
                    // Codes 101 to 105 each add 10 of a single count and show it; unlike the packs
                    // above they record no purchase counter.
                    ItemManager.numPower += 10;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    int[] itemIdLV = new int[] { 3 };
                    int[] amountLV = new int[] { 10 };
                    UIRewardAll.instance.ShowItem(itemIdLV, amountLV, false);
                    break;
                case 102: // mua lv 2 
                    ItemManager.numSuper += 10;
                    Singleton<ItemManager>.Instance.UpdateNumSuper(false);
                    int[] itemIdLV2 = new int[] { 4 };
                    int[] amountLV2 = new int[] { 10 };
                    UIRewardAll.instance.ShowItem(itemIdLV2, amountLV2, false);
                    break;
                case 103: // mua máu
                    ItemManager.numLife += 10;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    int[] itemIdHP = new int[] { 6 };
                    int[] amountHP = new int[] { 10 };
                    UIRewardAll.instance.ShowItem(itemIdHP, amountHP, false);
                    break;
                case 104: // mua bom
                    ItemManager.numBoom += 10;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    int[] itemIdBoom = new int[] { 7 };
                    int[] amounBoom = new int[] { 10 };
                    UIRewardAll.instance.ShowItem(itemIdBoom, amounBoom, false);
                    break;
                case 105: // mua khiên
                    ItemManager.numShield += 10;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    int[] itemIdShield = new int[] { 5 };
                    int[] amounShield = new int[] { 10 };
                    UIRewardAll.instance.ShowItem(itemIdShield, amounShield, false);
                    break;

                case 106: // remove ads
                    // Sets RemoveAdsNew, the same preference a restore sets for the product at
                    // skuListAndroid index 7, and also adds 2000 gold.
                    PlayerPrefs.SetInt("RemoveAdsNew", 1);
                    Singleton<GoldInapp>.Instance.UpdateGold(2000, CollectGold.IAP);
                    int[] itemIdRemove = new int[] { 1 };
                    int[] amounRemove = new int[] { 2000 };
                    UIRewardAll.instance.ShowItem(itemIdRemove, amounRemove, false);
                    break;
                case 107: // mua gem 4
                    // Codes 107 to 111 share one rule: the base amount doubles when x2Crystal is 1
                    // and the purchase is a sale; failing that, it doubles when a one-time offer
                    // is active and GetOneTimeOffer(coin) returns 1, after which
                    // SetOneTimeOffer(coin) is called. Here a base of 400 becomes 800.
                    int multi107 = 1;
                    // The x2Crystal preference is read but not reset here, so it applies again to
                    // later sale gem purchases.
                    if (PlayerPrefs.GetInt("x2Crystal", 0) == 1 && this.packSale)
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Crystal("crystal6");
                        multi107 = 2;
                    }
                    else if (ItemManager.isOneTimeOffer)
                    {
                        // coin is the gem code itself, 107 here, so the one-time offer is looked
                        // up and marked per code.
                        if (Singleton<ItemManager>.Instance.GetOneTimeOffer(coin) == 1)
                        {
                            multi107 = 2;
                            Singleton<ItemManager>.Instance.SetOneTimeOffer(coin);
                        }
                    }
                    Singleton<GoldInapp>.Instance.UpdateCrystal(400 * multi107, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(400 * multi107, false);
                    break;
                case 108: // mua gem 3
                    // A base of 120 gives 120 without either doubling and 240 with one; the two
                    // doublings never stack because the second sits in an else branch.
                    int multi108 = 1;
                    if (PlayerPrefs.GetInt("x2Crystal", 0) == 1 && this.packSale) // x2Crystal interger type
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Crystal("crystal5");
                        multi108 = 2;
                    }
                    else if (ItemManager.isOneTimeOffer)
                    {
                        if (Singleton<ItemManager>.Instance.GetOneTimeOffer(coin) == 1)
                        {
                            multi108 = 2;
                            Singleton<ItemManager>.Instance.SetOneTimeOffer(coin);
                        }
                    }
                    Singleton<GoldInapp>.Instance.UpdateCrystal(120 * multi108, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(120 * multi108, false);
                    break;
                case 109: // mua gem 2
                    int multi109 = 1;
                    if (PlayerPrefs.GetInt("x2Crystal", 0) == 1 && this.packSale)
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Crystal("crystal4");
                        multi109 = 2;
                    }
                    else if (ItemManager.isOneTimeOffer)
                    {
                        if (Singleton<ItemManager>.Instance.GetOneTimeOffer(coin) == 1)
                        {
                            multi109 = 2;
                            Singleton<ItemManager>.Instance.SetOneTimeOffer(coin);
                        }
                    }
                    Singleton<GoldInapp>.Instance.UpdateCrystal(50 * multi109, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(50 * multi109, false);
                    break;
                case 110: // mua gem 1
                    int multi110 = 1;
                    if (PlayerPrefs.GetInt("x2Crystal", 0) == 1 && this.packSale)
                    {
                        multi110 = 2;
                        Singleton<AnalysticManager>.Instance.IapX2Crystal("crystal3");
                    }
                    else if (ItemManager.isOneTimeOffer)
                    {
                        if (Singleton<ItemManager>.Instance.GetOneTimeOffer(coin) == 1)
                        {
                            multi110 = 2;
                            Singleton<ItemManager>.Instance.SetOneTimeOffer(coin);
                        }
                    }
                    Singleton<GoldInapp>.Instance.UpdateCrystal(20 * multi110, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(20 * multi110, false);
                    break;
                case 111: // mua GEM 5
                    int multi111 = 1;
                    if (PlayerPrefs.GetInt("x2Crystal", 0) == 1 && this.packSale) // convert x2Crystal to interger
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Crystal("crystal9999");
                        multi111 = 2;
                    }
                    else if (ItemManager.isOneTimeOffer)
                    {
                        if (Singleton<ItemManager>.Instance.GetOneTimeOffer(coin) == 1)
                        {
                            multi111 = 2;
                            Singleton<ItemManager>.Instance.SetOneTimeOffer(coin);
                        }
                    }
                    Singleton<GoldInapp>.Instance.UpdateCrystal(800 * multi111, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(800 * multi111, false);
                    break;
                case 112: // mua GEM FIRST
                    int multi112 = 1;
                    // The first gem pack has no one-time offer check: the base comes from
                    // StartGameManager, switches to itemCrystalFirstNew when firstCrystalPrice is
                    // 3, and x2Crystal on a sale doubles it afterwards.
                    int firstValueCrystal = StartGameManager.itemCrystalFirst;
                    if (PlayerPrefs.GetInt("x2Crystal", 0) == 1 && this.packSale)
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Crystal("crystal199");
                        multi112 = 2;
                    }

                    if (ItemManager.firstCrystalPrice == 3)
                    {
                        firstValueCrystal = StartGameManager.itemCrystalFirstNew;
                    }

                    Singleton<GoldInapp>.Instance.UpdateCrystal(firstValueCrystal * multi112, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(firstValueCrystal * multi112, false);
                    break;
                // Any unmatched code is a gold amount: StartPackNew plus the amount is set to 1,
                // for example StartPackNew4000, and six amounts have a one-time double tied to
                // their own x2Inapp preference.
                default:
                    // if iap gold
                    PlayerPrefs.SetInt("StartPackNew" + coin, 1);
                    // When the matching x2Inapp flag is 1, the gold doubles (4000 becomes 8000),
                    // the flag goes back to 0 so the bonus is used once, and the popup shows the
                    // fixed doubled amount.
                    if (coin == 4000 && PlayerPrefs.GetInt("x2Inapp1", 0) == 1) // gold 1
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Gold("item199");
                        Singleton<GoldInapp>.Instance.UpdateGold(coin * 2, CollectGold.IAP);
                        PlayerPrefs.SetInt("x2Inapp1", 0);
                        UIRewardAll.instance.ShowGold(8000, false);
                    }
                    else if (coin == 13000 && PlayerPrefs.GetInt("x2Inapp3", 0) == 1) // gold 1
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Gold("item499");
                        Singleton<GoldInapp>.Instance.UpdateGold(coin * 2, CollectGold.IAP);
                        PlayerPrefs.SetInt("x2Inapp3", 0);
                        UIRewardAll.instance.ShowGold(26000, false);
                    }
                    else if (coin == 30000 && PlayerPrefs.GetInt("x2Inapp4", 0) == 1) // gold 1
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Gold("item999");
                        Singleton<GoldInapp>.Instance.UpdateGold(coin * 2, CollectGold.IAP);
                        PlayerPrefs.SetInt("x2Inapp4", 0);
                        UIRewardAll.instance.ShowGold(60000, false);
                    }
                    else if (coin == 70000 && PlayerPrefs.GetInt("x2Inapp5", 0) == 1) // gold 1
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Gold("item1999");
                        Singleton<GoldInapp>.Instance.UpdateGold(coin * 2, CollectGold.IAP);
                        PlayerPrefs.SetInt("x2Inapp5", 0);
                        UIRewardAll.instance.ShowGold(140000, false);
                    }
                    else if (coin == 200000 && PlayerPrefs.GetInt("x2Inapp6", 0) == 1) // gold 1
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Gold("item4999");
                        Singleton<GoldInapp>.Instance.UpdateGold(coin * 2, CollectGold.IAP);
                        PlayerPrefs.SetInt("x2Inapp6", 0);
                        UIRewardAll.instance.ShowGold(400000, false);
                    }
                    else if (coin == 400000 && PlayerPrefs.GetInt("x2Inapp2", 0) == 1) // gold 1
                    {
                        Singleton<AnalysticManager>.Instance.IapX2Gold("item9999");
                        Singleton<GoldInapp>.Instance.UpdateGold(coin * 2, CollectGold.IAP);
                        PlayerPrefs.SetInt("x2Inapp2", 0);
                        UIRewardAll.instance.ShowGold(800000, false);
                    }
                    else
                    {
                        // Without a pending bonus the amount is added and shown unchanged.
                        Singleton<GoldInapp>.Instance.UpdateGold(coin, CollectGold.IAP);
                        UIRewardAll.instance.ShowGold(coin, false);
                    }

                    break;
            }
        }
        else if (this.iapStatus == 0)
        {
            // The zero status has the same pack set with other meanings for codes 12, 13 and 16
            // and records each purchase in the sale or non-sale counter according to packSale;
            // codes without a case, such as 10 or any gem code, grant nothing.
            switch (coin)
            {
                case 0: // buy full pilot
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(4), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(6), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    int[] itemIdCard = new int[] { 17, 18, 19, 20 };
                    int[] amountCard = new int[4];
                    UIRewardAll.instance.ShowItem(itemIdCard, amountCard, false);
                    // packSale picks the counter: true records through SetCountSaleShow, false
                    // through SetCountNotSaleShow, both keyed by the pack code.
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(0, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(0, true);
                    }
                    break;
                case 1: // buy all item phụ
                    ItemManager.numPower += 10;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    ItemManager.numSuper += 10;
                    Singleton<ItemManager>.Instance.UpdateNumSuper(false);
                    ItemManager.numLife += 10;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    ItemManager.numBoom += 10;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    ItemManager.numShield += 10;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    int[] itemIdAll = new int[] { 3, 4, 6, 7, 5 };
                    int[] amountAll = new int[] { 10, 10, 10, 10, 10 };
                    UIRewardAll.instance.ShowItem(itemIdAll, amountAll, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(1, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(1, true);
                    }
                    break;
                case 2: // buy all star pack
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    ItemManager.numBoom += 20;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    ItemManager.numShield += 20;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    Singleton<GoldInapp>.Instance.UpdateGold(200000, CollectGold.IAP);
                    int[] itemIdAllStarPack = new int[] { 20, 7, 5, 1 };
                    int[] amountAllStarPack = new int[] { 0, 20, 20, 200000 };
                    UIRewardAll.instance.ShowItem(itemIdAllStarPack, amountAllStarPack, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(2, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(2, true);
                    }
                    break;
                case 3: // buy all add on
                    ItemManager.numPower += 5;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    ItemManager.numSuper += 5;
                    Singleton<ItemManager>.Instance.UpdateNumSuper(false);
                    ItemManager.numLife += 5;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    Singleton<GoldInapp>.Instance.UpdateGold(10000, CollectGold.IAP);
                    int[] itemIdAllAddon = new int[] { 3, 4, 6, 1 };
                    int[] amountAllAddon = new int[] { 5, 5, 5, 10000 };
                    UIRewardAll.instance.ShowItem(itemIdAllAddon, amountAllAddon, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(3, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(3, true);
                    }
                    break;
                case 4: // buy ticket xd
                    Singleton<ItemManager>.Instance.SetTicketMiniship(10);
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, TaskType.MINI_SHIP_MINI_SHIP);
                    if (UIMiniShip.instance != null)
                    {
                        UIMiniShip.instance.SetInfo();
                    }
                    int[] itemIdTicket = new int[] { 34 };
                    int[] amountTicket = new int[] { 10 };
                    UIRewardAll.instance.ShowItem(itemIdTicket, amountTicket, false);
                    Singleton<AnalysticManager>.Instance.CollectTicket(10, CollectTicket.Inapp.ToString());
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(4, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(4, true);
                    }
                    break;
                case 5: // buy ship green
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(4), 1);
                    int[] itemIdgreen = new int[] { 17 };
                    int[] amountgreen = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdgreen, amountgreen, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(5, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(5, true);
                    }
                    break;
                case 6: // buy ship pruple
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
                    int[] itemIdpruple = new int[] { 18 };
                    int[] amountpruple = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdpruple, amountpruple, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(6, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(6, true);
                    }
                    break;
                case 7: // buy ship blue
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(6), 1);
                    int[] itemIdblue = new int[] { 19 };
                    int[] amountblue = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdblue, amountblue, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(7, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(7, true);
                    }
                    break;
                case 8: // buy ship orange
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    int[] itemIdOrange = new int[] { 20 };
                    int[] amountOrange = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdOrange, amountOrange, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(8, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(8, true);
                    }
                    break;
                case 9: // buy  boss starter pack
                    Singleton<ItemManager>.Instance.AddNormalChest(15, CollectChest.IAP);
                    Singleton<ItemManager>.Instance.AddEpicChest(15, CollectChest.IAP);
                    int[] itemIdBossStaters = new int[] { 24, 25 };
                    int[] amountBossStaters = new int[] { 15, 15 };
                    UIRewardAll.instance.ShowItem(itemIdBossStaters, amountBossStaters, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(9, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(9, true);
                    }
                    break;
                case 11: // gold minipack
                    Singleton<GoldInapp>.Instance.UpdateGold(100000, CollectGold.IAP);
                    Singleton<GoldInapp>.Instance.UpdateCrystal(50, CollectCrystal.IAP);
                    ItemManager.numBoom += 5;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    ItemManager.numShield += 5;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    int[] itemId999 = new int[] { 1, 2, 33, 5 };
                    int[] amount999 = new int[] { 100000, 50, 5, 5 };
                    UIRewardAll.instance.ShowItem(itemId999, amount999, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(11, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(11, true);
                    }
                    break;
                case 12: // x2 crystal
                    // Sets the x2Crystal preference that the BuyItem gem cases read when packSale
                    // is true; no popup is shown for it.
                    PlayerPrefs.SetInt("x2Crystal", 1);
                    break;
                case 13: // buy ship 8
                    // Unlocks the GetSpaceShipPrefsNew(8) key and shows it with amount 0 before
                    // recording the counter.
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(8), 1);
                    int[] itemIdShip8 = new int[] { 21 };
                    int[] amountShip8 = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdShip8, amountShip8, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(13, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(13, true);
                    }
                    break;
                case 14: // gold maxpackpack
                    Singleton<GoldInapp>.Instance.UpdateGold(1000000, CollectGold.IAP);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(8), 1);
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                    int[] itemId8 = new int[] { 1, 21, 22 };
                    int[] amount8 = new int[] { 1000000, 0, 0 };
                    UIRewardAll.instance.ShowItem(itemId8, amount8, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(14, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(14, true);
                    }
                    break;
                case 15: // buy ship goldapac 
                    Singleton<GoldInapp>.Instance.UpdateGold(1000000, CollectGold.IAP);
                    Singleton<GoldInapp>.Instance.UpdateCrystal(400, CollectCrystal.IAP);
                    ItemManager.numLife += 50;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    int[] itemId15 = new int[] { 1, 2, 6 };
                    int[] amount15 = new int[] { 1000000, 400, 50 };
                    UIRewardAll.instance.ShowItem(itemId15, amount15, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(15, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(15, true);
                    }
                    break;
                case 16: // buy ship 9
                    // Same pattern as code 13 for the GetSpaceShipPrefsNew(9) key.
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                    int[] itemIdShip9 = new int[] { 22 };
                    int[] amountShip9 = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdShip9, amountShip9, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(16, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(16, true);
                    }
                    break;
                case 17: // 3card offer
                    if (DecodeData.Get(GAMESTATE.CARD_POWER, 0) < SpaceShipData.resetCardPre)
                    {
                        DecodeData.Set(GAMESTATE.CARD_POWER, SpaceShipData.resetCardPre);
                    }

                    if (DecodeData.Get(GAMESTATE.CARD_DAMAGE, 0) < SpaceShipData.resetCardPre)
                    {
                        DecodeData.Set(GAMESTATE.CARD_DAMAGE, SpaceShipData.resetCardPre);
                    }

                    if (DecodeData.Get(GAMESTATE.CARD_SUPER_TIME, 0) < SpaceShipData.resetCardPre)
                    {
                        DecodeData.Set(GAMESTATE.CARD_SUPER_TIME, SpaceShipData.resetCardPre);
                    }

                    int[] itemIdCards = new int[] { 38, 39, 40 };
                    int[] amountCards = new int[3];
                    UIRewardAll.instance.ShowItem(itemIdCards, amountCards, false);
                    if (this.packSale)
                    {
                        Singleton<ItemManager>.Instance.SetCountSaleShow(17, true);
                    }
                    else
                    {
                        Singleton<ItemManager>.Instance.SetCountNotSaleShow(17, true);
                    }
                    break;
            }
        }
        else if (this.iapStatus == IapStatus.StartPack)
        {
            // Starter pack codes 1 to 4; each sets StartPackNew plus its code to 1, for example
            // StartPackNew2, after granting.
            switch (coin)
            {
                case 1: // starterPack gold
                    // Group 1 receives gold, crystals and 3 each of numBoom and numShield; any
                    // other group receives a gold and crystal bundle chosen by typeStarterPack1.
                    if (ItemManager.starterPackGroup == 1)
                    {
                        Singleton<GoldInapp>.Instance.UpdateGold(10000, CollectGold.IAP);
                        Singleton<GoldInapp>.Instance.UpdateCrystal(10, CollectCrystal.IAP);
                        ItemManager.numBoom += 3;
                        Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                        ItemManager.numShield += 3;
                        Singleton<ItemManager>.Instance.UpdateNumShield(false);
                        int[] itemId1 = new int[] { 1, 2, 33, 5 };
                        int[] amount1 = new int[] { 10000, 10, 3, 3 };
                        UIRewardAll.instance.ShowItem(itemId1, amount1, false);
                    }
                    else
                    {
                        // A typeStarterPack1 outside 1 to 3 grants nothing here, yet StartPackNew1
                        // is still set below.
                        switch (ItemManager.typeStarterPack1)
                        {
                            case 1:
                                {
                                    Singleton<GoldInapp>.Instance.UpdateGold(30000, CollectGold.IAP);
                                    Singleton<GoldInapp>.Instance.UpdateCrystal(20, CollectCrystal.IAP);
                                    int[] itemIds = new int[] { 1, 2 };
                                    int[] amount = new int[] { 30000, 20 };
                                    UIRewardAll.instance.ShowItem(itemIds, amount, false);
                                    break;
                                }
                            case 2:
                                {
                                    Singleton<GoldInapp>.Instance.UpdateGold(20000, CollectGold.IAP);
                                    Singleton<GoldInapp>.Instance.UpdateCrystal(15, CollectCrystal.IAP);
                                    int[] itemIds = new int[] { 1, 2 };
                                    int[] amount = new int[] { 20000, 15 };
                                    UIRewardAll.instance.ShowItem(itemIds, amount, false);
                                    break;
                                }
                            case 3:
                                {
                                    Singleton<GoldInapp>.Instance.UpdateGold(15000, CollectGold.IAP);
                                    Singleton<GoldInapp>.Instance.UpdateCrystal(10, CollectCrystal.IAP);
                                    int[] itemIds = new int[] { 1, 2 };
                                    int[] amount = new int[] { 15000, 10 };
                                    UIRewardAll.instance.ShowItem(itemIds, amount, false);
                                    break;
                                }
                        }
                    }

                    PlayerPrefs.SetInt("StartPackNew" + coin, 1);
                    break;
                case 2: // starter pprack 1
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(4), 1);
                    // Both groups unlock the same spaceship key first; group 1 adds 10 to numLife
                    // while other groups receive 30 crystals instead.
                    if (ItemManager.starterPackGroup == 1)
                    {
                        Singleton<GoldInapp>.Instance.UpdateGold(50000, CollectGold.IAP);
                        ItemManager.numLife += 10;
                        Singleton<ItemManager>.Instance.UpdateNumLife(false);
                        int[] itemId2 = new int[] { 17, 1, 6 };
                        int[] amount2 = new int[] { 0, 50000, 10 };
                        UIRewardAll.instance.ShowItem(itemId2, amount2, false);
                    }
                    else
                    {
                        Singleton<GoldInapp>.Instance.UpdateGold(50000, CollectGold.IAP);
                        Singleton<GoldInapp>.Instance.UpdateCrystal(30, CollectCrystal.IAP);
                        int[] itemId2 = new int[] { 17, 1, 2 };
                        int[] amount2 = new int[] { 0, 50000, 30 };
                        UIRewardAll.instance.ShowItem(itemId2, amount2, false);
                    }

                    PlayerPrefs.SetInt("StartPackNew" + coin, 1);
                    break;
                case 3: // starter pprack 2
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
                    if (ItemManager.starterPackGroup == 1)
                    {
                        Singleton<GoldInapp>.Instance.UpdateGold(100000, CollectGold.IAP);
                        ItemManager.numLife += 10;
                        Singleton<ItemManager>.Instance.UpdateNumLife(false);
                        int[] itemId3 = new int[] { 18, 1, 6 };
                        int[] amount3 = new int[] { 0, 100000, 10 };
                        UIRewardAll.instance.ShowItem(itemId3, amount3, false);
                    }
                    else
                    {
                        Singleton<GoldInapp>.Instance.UpdateGold(100000, CollectGold.IAP);
                        Singleton<GoldInapp>.Instance.UpdateCrystal(50, CollectCrystal.IAP);
                        int[] itemId3 = new int[] { 18, 1, 2 };
                        int[] amount3 = new int[] { 0, 100000, 50 };
                        UIRewardAll.instance.ShowItem(itemId3, amount3, false);
                    }

                    PlayerPrefs.SetInt("StartPackNew" + coin, 1);
                    break;
                case 4: // starter pprack 3
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(6), 1);
                    // Code 4 ignores the group and always grants the same bundle.
                    Singleton<GoldInapp>.Instance.UpdateGold(200000, CollectGold.IAP);
                    Singleton<GoldInapp>.Instance.UpdateCrystal(200, CollectCrystal.IAP);
                    PlayerPrefs.SetInt("StartPackNew" + coin, 1);
                    int[] itemId4 = new int[] { 19, 1, 2 };
                    int[] amount4 = new int[] { 0, 200000, 200 };
                    UIRewardAll.instance.ShowItem(itemId4, amount4, false);
                    break;
            }
        }
        else if (this.iapStatus == IapStatus.Card)
        {
            //nothing
        }
        else if (this.iapStatus == IapStatus.BestSale)
        {
            // Best-sale codes 1 to 10 grant fixed amounts without any doubling and record no
            // purchase counter.
            switch (coin)
            {
                case 1: // gem set
                    Singleton<GoldInapp>.Instance.UpdateCrystal(400, CollectCrystal.IAP);
                    // The holiday window covers four days: the day of year in
                    // ConstantOther.DayOfYearNoel and the three after it, inclusive; inside it the
                    // pack also grants and equips super wing 3 and lists it in the popup.
                    if (DateTime.Now.DayOfYear >= ConstantOther.DayOfYearNoel && DateTime.Now.DayOfYear <= ConstantOther.DayOfYearNoel + 3)
                    {
                        Singleton<ItemManager>.Instance.SetSuperWing(3, 1);
                        Singleton<ItemManager>.Instance.SetSuperWingUsing(3);
                        int[] itemIds = new int[] {2, 37};
                        int[] amounts = new int[] {400, 0};
                        UIRewardAll.instance.ShowItem(itemIds, amounts, false);
                    }
                    else
                    {
                        UIRewardAll.instance.ShowCrystal(400, false);
                    }
                    break;
                case 2: // buy ship yulo
                    DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                    int[] itemIdShip = new int[] { 22 };
                    int[] amounShip = new int[] { 0 };
                    UIRewardAll.instance.ShowItem(itemIdShip, amounShip, false);
                    break;
                case 3: // epicbox
                    Singleton<ItemManager>.Instance.AddEpicChest(20);
                    int[] itemIdEpicBox = new int[] { 25 };
                    int[] amounEpicBox = new int[] { 20 };
                    UIRewardAll.instance.ShowItem(itemIdEpicBox, amounEpicBox, false);
                    break;
                case 4: // buy vat pham su kin
                    // Adds 12000 straight to the DecodeData key built from "coin" plus the event
                    // name, not through Manager.UpdateEventCoin like codes 50 to 54.
                    int coinEvent = DecodeData.Get("coin" + GAMESTATE.nameEvent, 0) + 12000;
                    DecodeData.Set("coin" + GAMESTATE.nameEvent, coinEvent);
                    int[] itemIdEvenBest = new int[] { 26 };
                    int[] amounEvenBest = new int[] { 12000 };
                    UIRewardAll.instance.ShowItem(itemIdEvenBest, amounEvenBest, false);
                    break;
                case 5: // buy 3 sao gold
                    Singleton<GoldInapp>.Instance.UpdateGold(200000, CollectGold.IAP);
                    UIRewardAll.instance.ShowGold(200000, false);
                    break;
                case 6: // buy 3 sao ticket
                    // Grants 20 tickets, twice the BuyItem ticket pack, and logs them with the
                    // BestSale source.
                    Singleton<ItemManager>.Instance.SetTicketMiniship(20);
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, TaskType.MINI_SHIP_MINI_SHIP); // quen tap
                    if (UIMiniShip.instance != null)
                    {
                        UIMiniShip.instance.SetInfo();
                    }

                    int[] itemIdTicket = new int[] { 34 };
                    int[] amountTicket = new int[] { 20 };
                    UIRewardAll.instance.ShowItem(itemIdTicket, amountTicket, false);
                    Singleton<AnalysticManager>.Instance.CollectTicket(20, CollectTicket.BestSale.ToString());
                    break;
                case 7: // gem min3
                    // Codes 7 to 10 add 160, 70, 800 and 600 crystals with no doubling.
                    Singleton<GoldInapp>.Instance.UpdateCrystal(160, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(160, false);
                    break;
                case 8: // gem min2
                    Singleton<GoldInapp>.Instance.UpdateCrystal(70, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal( 70, false);
                    break;
                case 9: // gem min5
                    Singleton<GoldInapp>.Instance.UpdateCrystal(800, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(800, false);
                    break;
                case 10: // gem min4
                    Singleton<GoldInapp>.Instance.UpdateCrystal(600, CollectCrystal.IAP);
                    UIRewardAll.instance.ShowCrystal(600, false);
                    break;
            }
        }
        else if (this.iapStatus == IapStatus.UnLock)
        {
            // coin is used directly as the spaceship index for GetSpaceShipPrefsNew; the upgrade
            // icon then shows its notification and unlock effect.
            DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(coin), 1);
            Singleton<IconPickUpgrade>.Instance.SetNotiSpaceship();
            Singleton<IconPickUpgrade>.Instance.ShowFxUnlock();
        }
        else if (this.iapStatus == IapStatus.Subscription)
        {
            // coin is cast to SubscriptionState, so for this status PurchaseProduct carries the
            // subscription state instead of a pack code.
            Singleton<SubscriptionManager>.Instance.GetSubscription((SubscriptionState)coin);
        }
    }

    
    /// <summary>
    /// Builds a Google Play Developer API purchase lookup from the package name, product ID and
    /// purchase token, then runs the request as a coroutine on this object.
    /// </summary>
    void VerifyIapReceiptPlayStore(string receipt, Product product, string token)
    {
        var url = "https://www.googleapis.com/androidpublisher/v2/applications/"
                  + Application.identifier + "/purchases/products/"
                  + product.definition.id + "/tokens/"
                  + token;

        // StartCoroutine needs this MonoBehaviour active; the request finishes over later frames.
        StartCoroutine(SendRequestVerifyPlayStore(url, product, token));
    }

    /// <summary>
    /// Sends a GET with the token in the Authorization header; on a network or HTTP error the
    /// message is written to the Unity console.
    /// </summary>
    IEnumerator SendRequestVerifyPlayStore(string url, Product product, string token)
    {
        var www = UnityEngine.Networking.UnityWebRequest.Get(url);
        www.SetRequestHeader("Authorization", "AlienShooter2" + " " + token);
        // Yielding the send suspends the coroutine until the response or an error arrives.
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            var err = www.downloadHandler.text;
        }
        else
        {
            var text = www.downloadHandler.text;
        }
    }

    /// <summary>
    /// Shared between VerifyIapReceiptAppStore and its coroutine; each call replaces it, so
    /// overlapping verifications all report to the newest handler.
    /// </summary>
    private Action<bool> callback;

    /// <summary>
    /// Posts the receipt to Apple's receipt verification service and later reports true or false
    /// through the stored callback.
    /// </summary>
    void VerifyIapReceiptAppStore(string receipt, Product product, Action<bool> callback)
    {
        this.callback = callback;

        var receiptData = "{\"receipt-data\" : " + receipt + "\"}";

        var url = "https://sandbox.iTunes.Apple.com/verifyReceipt"; // Apple she'll test this url for testing
        var urlLive = "https://buy.itunes.apple.com/verifyReceipt";
        // but if it's live version of our app will send us a "bad request" notification so, we need to calidate twice when it happens


        StartCoroutine(SendRequestVerifyAppStore(urlLive, receiptData, product));
    }

    /// <summary>
    /// Reports false on any network or HTTP error; otherwise it parses the reply with SimpleJSON
    /// and reports true only when the status is 0.
    /// </summary>
    IEnumerator SendRequestVerifyAppStore(string url, string receipData, Product product)
    {
        var www = UnityEngine.Networking.UnityWebRequest.Post(url, receipData);
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            callback(false);
            Debug.Log(www.error);
        }
        else
        {
            // Starts as a nonzero code, so a reply without a status field counts as failure.
            var err = 21002;
            var text = www.downloadHandler.text;
            var j = SimpleJSON.JSON.Parse(text);
            if (j["status"] != null)
            {
                // The status node's value is joined with an empty string and parsed as an integer.
                err = int.Parse(j["status"].Value + string.Empty);
            }

            if (err == 0)
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }
    }


    /// <summary>
    /// On success, walks every store product that has a receipt and sets the unlock for its SKU by
    /// comparing with fixed positions in skuListAndroid; several positions map to one unlock, for
    /// example indices 30 and 37 both set the GetSpaceShipPrefsNew(4) key. On failure only the log
    /// line at the end runs.
    /// </summary>
    void OnRestoreTransactions(bool result)
    {
        if (result)
        {
            // Iterates over the store's product list, not skuListAndroid, so only products
            // registered in Start appear.
            for (int i = 0; i < m_StoreController.products.all.Length; i++)
            {
                if (m_StoreController.products.all[i].hasReceipt == true)
                {
                    BPDebug.LogMessage("Receipt " + m_StoreController.products.all[i].receipt, false);
                    // Ordinal comparison matches IDs exactly, case included, and the first
                    // matching position wins; reaching the last branches reads index 68, so the
                    // list needs at least 69 entries there.
                    if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[7], StringComparison.Ordinal))
                    {
                        PlayerPrefs.SetInt("RemoveAdsNew", 1);
                    }

                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[30],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(4), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[37],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(4), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[3],
                        StringComparison.Ordinal) )
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[42],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[40],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(6), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[51],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(6), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[21],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[5],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(7), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[6],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(8), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[11],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(8), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[63],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[64],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[0],
                        StringComparison.Ordinal))
                    {
                        PlayerPrefs.SetInt("x2Gold", 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[9],
                        StringComparison.Ordinal))
                    {
                        PlayerPrefs.SetInt("x2Gold", 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[67],
                        StringComparison.Ordinal))
                    {
                        // Positions 67 and 68 each unlock both the GetSpaceShipPrefsNew(8) and
                        // GetSpaceShipPrefsNew(9) keys.
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(8), 1);
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                    }
                    else if (string.Equals(m_StoreController.products.all[i].definition.id, skuListAndroid[68],
                        StringComparison.Ordinal))
                    {
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(8), 1);
                        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(9), 1);
                        
                    }

                    // Inside the loop, so the success dialog appears once per product that has a
                    // receipt, whether or not its ID matched a position.
                    SingletonPopup<DialogConfirm>.Instance.Show(
                        Localization.LocalizationManager.Instance.GetLocalizedValue(
                            LocalizationKey.txt_restore_purchase_success), null, null);
                }
            }
        }

        // Logged whether or not the restore succeeded.
        BPDebug.LogMessage(
            "RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.", false);
    }


}
