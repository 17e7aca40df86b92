/*
 * The chips store. Its items come from the products definition JSON (GameConfig), a list of
 * StoreItem objects keyed by their ID, which is also the store product id, read again when the
 * remote config arrives. Creating the singleton
 * starts the Unity IAP initialization; each item then takes its product and local price.
 * A purchase goes through the IAP bridge; a processed purchase stays pending (PurchaseStateManager
 * records it) while IAPValidator checks its receipt. Only a validated purchase credits the item's
 * chips to the Wallet, is tracked, adds its LTV weight to the store statistics and is confirmed
 * to the store. A purchase whose validation could not run stays pending, and the item offers a
 * restore, which is ValidatePurchase.
 */
using System;
using System.Collections.Generic;
using Blackjack.Configuration;
using Blackjack.Player;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Blackjack.Store
{
    /// <summary>
    /// Singleton that sits between the store UI, UnityIapBridge and IAPValidator. It owns the item
    /// table and the shared purchase state, and reports outcomes through the public Action fields,
    /// any of which may be left null.
    /// </summary>
    public class Store
    {
        private const string APPLICATION_NAME = "Blackjack";
        private const string PACKAGE_NAME = "com.renvarix.blackjack";
        private const string GAME_ID = "blackjack";
        private const string VALIDATION_TOKEN = "YOUR_VALIDATION_TOKEN";
        /// <summary>
        /// Item type sent with every tracking event from this class.
        /// </summary>
        private const string ITEM_TYPE = "chips";

        private static Store instance;

        /// <summary>
        /// UI hooks, each invoked only when set. onFetchDataSuccessCallback and
        /// onInitializedCallback both fire, in that order, from OnBridgeInitialized.
        /// </summary>
        public Action onInitializedCallback;
        public Action<string> onInitializeFailedCallback;
        public Action onFetchDataSuccessCallback;
        public Action<string> onPurchaseSuccessCallback;
        public Action onPurchaseDuplicatedCallback;
        public Action onPurchaseFailedCallback;
        public Action onPurchaseCancelledCallback;
        public Action onRestorePurchaseSuccessCallback;
        public Action onRestorePurchaseFailedCallback;

        /// <summary>
        /// Maps ID to item and is rebuilt as a whole by LoadItems.
        /// </summary>
        private Dictionary<string, StoreItem> storeItems;
        private UnityIapBridge iapBridge;
        private IAPValidator validator;
        private PurchaseStateManager purchaseStateManager;

        /// <summary>
        /// Stops Initialize from starting a second time while the bridge's answer is outstanding.
        /// Either outcome clears it, so a failed start can be retried.
        /// </summary>
        private bool isInitializing;
        /// <summary>
        /// Shared purchase state read by the tracking calls in the asynchronous callbacks. Purchase
        /// sets it from its argument and ValidatePurchase resets it to false, so a result is always
        /// reported with the flag from the latest call.
        /// </summary>
        private bool isOfferPurchase;
        /// <summary>
        /// Screen name attached to tracking events; it starts as the store screen and changes only
        /// through SetCurrentScreen.
        /// </summary>
        private string currentScreen = TrackingManager.SCREEN_STORE;

        public static Store Instance
        {
            get
            {
                // The first access both builds the store and starts IAP initialization, so
                // touching Instance early begins fetching products.
                if (instance == null)
                {
                    instance = new Store();
                    instance.Initialize();
                }

                return instance;
            }
        }

        /// <summary>
        /// Becomes true on the bridge's successful initialization and never goes back to false.
        /// Until then Purchase refuses to run and LoadItems skips attaching products.
        /// </summary>
        public bool Ready { get; private set; }

        public bool OpenAsOverlay { get; set; }

        private Store()
        {
            // Items are loaded before the bridge exists because Initialize registers the loaded
            // IDs. The subscription reloads them whenever the remote config changes.
            LoadItems();
            GameConfig.Instance.OnConfigUpdated += LoadItems;

            iapBridge = new UnityIapBridge();
            validator = new IAPValidator();
            // The state manager receives the same bridge and validator instances the Store uses.
            purchaseStateManager = new PurchaseStateManager(iapBridge, validator);

            // Subscriptions are made here, before Instance calls Initialize, so no answer from the
            // bridge or validator can arrive unheard.
            iapBridge.onInitializedCallback += OnBridgeInitialized;
            iapBridge.onInitializeFailedCallback += OnBridgeInitializeFailed;
            iapBridge.onProcessPurchaseCallback += OnProcessPurchase;
            iapBridge.onPurchaseCancelledCallback += OnPurchaseCancelled;
            iapBridge.onPurchaseFailedCallback += OnPurchaseFailed;

            validator.onValidateSuccessCallback += OnValidationSuccess;
            validator.onValidateDuplicatedCallback += OnValidationDuplicated;
            validator.onValidateFailedCallback += OnValidationFailed;
            validator.onValidateErrorCallback += OnValidationError;
        }

        private void LoadItems()
        {
            storeItems = new Dictionary<string, StoreItem>();

            List<StoreItem> items = JsonConvert.DeserializeObject<List<StoreItem>>(GameConfig.Instance.GetStoreItemsJSON());
            foreach (StoreItem item in items)
            {
                // A repeated ID replaces the earlier entry; for example, entries with IDs x, y, x
                // leave two keys, with x mapped to the third entry.
                storeItems[item.ID] = item;
            }

            // Before the bridge is ready there are no products to attach, and OnBridgeInitialized
            // attaches them later. After that point, a config reload would otherwise leave the
            // freshly built items without a product or local price.
            if (Ready)
            {
                SetProducts();
            }
        }

        private void SetProducts()
        {
            foreach (StoreItem item in storeItems.Values)
            {
                Product product = iapBridge.GetProduct(item.ID);
                // A null product leaves the item as it was loaded.
                if (product != null)
                {
                    item.Set(product);
                }
            }
        }

        public void Initialize()
        {
            // A repeat call while ready or while initialization is in flight does nothing.
            if (Ready || isInitializing)
            {
                return;
            }

            Debug.Log("[Store] Initialize");
            isInitializing = true;
            // Registers the IDs in the table at this moment. The answer comes back through
            // OnBridgeInitialized or OnBridgeInitializeFailed.
            iapBridge.Initialize(storeItems.Keys);
        }

        public void SetCurrentScreen(string screen)
        {
            currentScreen = screen;
        }

        public StoreItem GetStoreItem(string id)
        {
            StoreItem item;
            // An unknown ID leaves item at its default, so the method returns null.
            storeItems.TryGetValue(id, out item);

            return item;
        }

        public bool IsPendingPurchase(StoreItem item)
        {
            // Returns false when the item has no attached product, for example before
            // initialization; otherwise the answer comes from PurchaseStateManager.
            return item.product != null && purchaseStateManager.GetPurchaseState(item.product) == PurchaseState.PendingValidation;
        }

        public void Purchase(StoreItem item, bool isOffer)
        {
            Debug.Log("[Store] Purchase - productId: " + item.ID + " offer: " + isOffer);

            if (!Ready)
            {
                // Reported as an ordinary failure. When the item has no product yet,
                // OnPurchaseFailed skips the tracking event and only raises the failure callback.
                OnPurchaseFailed(item.product, "STORE_NOT_READY");
                return;
            }

            // Stored before the request because the result arrives later, through callbacks that
            // read it.
            isOfferPurchase = isOffer;
            // The outcome comes back through OnProcessPurchase, which leads into validation, or
            // through OnPurchaseCancelled or OnPurchaseFailed.
            iapBridge.Purchase(item.ID);
        }

        public void ValidatePurchase(StoreItem item)
        {
            Debug.Log("[Store] ValidatePurchase - productId: " + item.ID);

            // A re-validation is tracked as a non-offer purchase.
            isOfferPurchase = false;
            // Runs the same receipt check a processed purchase gets, for a purchase that a
            // validation error left pending.
            Validate(item.product);
        }

        public void RestorePurchase()
        {
            // The result reaches only the restore callbacks; no item or wallet state changes here.
            iapBridge.RestorePurchases((bool success) =>
            {
                Debug.Log("[Store] RestorePurchase - success: " + success);

                if (success)
                {
                    if (onRestorePurchaseSuccessCallback != null)
                    {
                        onRestorePurchaseSuccessCallback();
                    }
                }
                else
                {
                    if (onRestorePurchaseFailedCallback != null)
                    {
                        onRestorePurchaseFailedCallback();
                    }
                }
            });
        }

        private void OnBridgeInitialized()
        {
            // Products are attached before Ready is set and before the callbacks run, so listeners
            // already see priced items.
            SetProducts();

            isInitializing = false;
            Ready = true;

            if (onFetchDataSuccessCallback != null)
            {
                onFetchDataSuccessCallback();
            }

            if (onInitializedCallback != null)
            {
                onInitializedCallback();
            }
        }

        private void OnBridgeInitializeFailed(string error)
        {
            // Ready stays false, and clearing the flag lets a later Initialize call try again.
            isInitializing = false;

            if (onInitializeFailedCallback != null)
            {
                onInitializeFailedCallback(error);
            }
        }

        private PurchaseProcessingResult OnProcessPurchase(Product product, string receipt)
        {
            // The chips are credited only after validation, which then confirms the purchase.
            Validate(product);

            // Pending keeps the transaction open in Unity IAP until ConfirmPendingPurchase is
            // called. It is returned even when Validate fails at once, for example when there is
            // no receipt.
            return PurchaseProcessingResult.Pending;
        }

        private void Validate(Product product)
        {
            // A missing product and a product without a receipt both end as a validation error,
            // which leaves any purchase pending.
            if (product == null || !product.hasReceipt)
            {
                OnValidationError(product, "NO_RECEIPT");
                return;
            }

            // The Unity IAP receipt is a JSON object whose Payload string carries the platform
            // store's own receipt.
            JObject receipt = JObject.Parse(product.receipt);
            string payload = (string)receipt["Payload"];
            string platform = Application.platform.ToString();

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the Payload is itself JSON, and its json field holds the Google Play
                // purchase data; the orderId and purchaseToken from it are passed to the
                // validator.
                JObject payloadData = JObject.Parse(payload);
                JObject purchaseData = JObject.Parse((string)payloadData["json"]);

                validator.Validate(APPLICATION_NAME, Application.version, PACKAGE_NAME, GAME_ID, product.definition.id, VALIDATION_TOKEN,
                    (string)purchaseData["orderId"], (string)purchaseData["purchaseToken"], product, platform,
                    SystemInfo.deviceModel, SystemInfo.operatingSystem, Application.version);
            }
            else
            {
                // Other platforms send the Payload unparsed.
                validator.Validate(APPLICATION_NAME, Application.version, PACKAGE_NAME, GAME_ID, product.definition.id, VALIDATION_TOKEN,
                    payload, product, platform, SystemInfo.deviceModel, SystemInfo.operatingSystem, Application.version);
            }
        }

        private void OnValidationSuccess(Product product)
        {
            // The item supplies the chips, name, price, currency and LTV weight used below.
            StoreItem item = GetStoreItem(product.definition.id);
            Debug.Log("[Store] OnValidationSuccess - productId: " + item.ID + " chips: " + item.Payload.Chips);

            // Confirming closes the transaction in the store before the credit is made.
            iapBridge.ConfirmPendingPurchase(product);

            Wallet.Instance.Add(item.Payload.Chips);

            TrackingManager.SendChipsSourceEvent(currentScreen, TrackingManager.SOURCE_TYPE_PURCHASE, item.ID, ITEM_TYPE, item.Payload.Chips);
            TrackingManager.SendPurchaseSuccessedEvent(currentScreen, item.ID, item.Name, item.Payload.Chips.ToString(), ITEM_TYPE,
                item.Currency, item.Price.ToString(), product.transactionID, isOfferPurchase);

            // The statistics are updated before GetStoreStats is read, so the OneSignal tags
            // include this purchase in the lifetime value and purchase count.
            StatisticsManager.Instance.OnValidateSuccess(item.Payload.LTVWeight);
            StoreStats storeStats = StatisticsManager.Instance.GetStoreStats();
            OneSignal.SendTag(TrackingOneSignalTags.KEY_LIFETIME_VALUE, storeStats.lifeTimeValue.ToString());
            OneSignal.SendTag(TrackingOneSignalTags.KEY_PURCHASES, storeStats.purchases.ToString());

            if (onPurchaseSuccessCallback != null)
            {
                // The success callback receives the product ID, unlike the other outcome
                // callbacks.
                onPurchaseSuccessCallback(product.definition.id);
            }
        }

        private void OnValidationDuplicated(Product product, string failureReason)
        {
            StoreItem item = GetStoreItem(product.definition.id);
            Debug.Log("[Store] OnValidationDuplicated - productId: " + item.ID + " reason: " + failureReason);

            // Already credited once, so the store may close it.
            iapBridge.ConfirmPendingPurchase(product);

            // No chips are added on this path; only tracking and the duplicate callback follow.
            TrackingManager.SendPurchaseDuplicatedEvent(currentScreen, item.ID, item.Name, item.Payload.Chips.ToString(), ITEM_TYPE,
                item.Currency, item.Price.ToString(), product.transactionID, isOfferPurchase, failureReason);

            if (onPurchaseDuplicatedCallback != null)
            {
                onPurchaseDuplicatedCallback();
            }
        }

        private void OnValidationFailed(Product product, string failureReason)
        {
            // An invalid purchase is closed without chips.
            iapBridge.ConfirmPendingPurchase(product);

            // Reported like any other failure, after the transaction has been closed.
            OnPurchaseFailed(product, failureReason);
        }

        private void OnValidationError(Product product, string failureReason)
        {
            // The purchase stays pending, to be validated again with ValidatePurchase.
            OnPurchaseFailed(product, failureReason);
        }

        /// <summary>
        /// Common failure path. Tracking needs the product to find the item, so a null product only
        /// raises the callback.
        /// </summary>
        private void OnPurchaseFailed(Product product, string failureReason)
        {
            Debug.Log("[Store] OnPurchaseFailed - reason: " + failureReason);

            if (product != null)
            {
                StoreItem item = GetStoreItem(product.definition.id);
                // Tracked under the purchase_error kind; cancellations are tracked as
                // purchase_cancel.
                TrackingManager.SendPurchaseErrorEvent("purchase_error", currentScreen, item.ID, item.Name, item.Payload.Chips.ToString(), ITEM_TYPE,
                    isOfferPurchase, failureReason);
            }

            if (onPurchaseFailedCallback != null)
            {
                onPurchaseFailedCallback();
            }
        }

        /// <summary>
        /// A user cancellation is tracked and reported; nothing is confirmed and no state changes.
        /// </summary>
        private void OnPurchaseCancelled(Product product)
        {
            StoreItem item = GetStoreItem(product.definition.id);
            Debug.Log("[Store] OnPurchaseCancelled - productId: " + item.ID);

            TrackingManager.SendPurchaseErrorEvent("purchase_cancel", currentScreen, item.ID, item.Name, item.Payload.Chips.ToString(), ITEM_TYPE,
                isOfferPurchase);

            if (onPurchaseCancelledCallback != null)
            {
                onPurchaseCancelledCallback();
            }
        }
    }
}
