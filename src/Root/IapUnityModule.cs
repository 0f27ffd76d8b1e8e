/*
 * Wraps Unity IAP. ConnectInit registers the products from IapConfig with their store IDs and
 * starts UnityPurchasing, which later calls OnInitialized to hand over the controller and
 * extensions; until then purchases and restores fail at once. PurchaseProduct keeps one callback
 * per product ID. The store's answer comes through ProcessPurchase or OnPurchaseFailed, both
 * routed to PurchaseProductResult, which invokes and removes the callback and records success as a
 * bool under the product ID. RestorePurchase keeps per-product callbacks and a done action.
 * Android checks receipts directly, while Apple platforms ask the store to replay transactions
 * into ProcessPurchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

namespace Root
{
    public class IapUnityModule : IInAppPurchaseService, IStoreListener
    {
        /// <summary>
        /// Holds the product list and the Android test-mode settings, read by ConnectInit and
        /// BuyProductID.
        /// </summary>
        private IapConfig config;
        private IDataService dataService;
        /// <summary>
        /// Holds at most one pending callback per product ID; a second PurchaseProduct for the same
        /// ID replaces the first.
        /// </summary>
        private Dictionary<string, Action<bool>> purchaseCallbacks;

        // Restore
        private Dictionary<string, Action<bool>> restoreCallbacks;
        /// <summary>
        /// Called once per restore with whether anything was restored.
        /// </summary>
        private Action<bool> onRestoreDone;
        private Action initializedCallback;
        /// <summary>
        /// Set when a restore callback is given true; cleared at each RestorePurchase.
        /// </summary>
        private bool isHaveProductRestore;

        /// <summary>
        /// Set only by OnInitialized; IsInitialized needs both this and extensions.
        /// </summary>
        private IStoreController controller;
        private IExtensionProvider extensions;
        private const string STATIC_TEST = "staticTest";

        public IapUnityModule(IapConfig config, IDataService dataService)
        {
            this.config = config;
            this.dataService = dataService;
            purchaseCallbacks = new Dictionary<string, Action<bool>>();
        }

        /// <summary>
        /// The callback is kept until OnInitialized runs. On failure OnInitializeFailed only logs,
        /// so the callback is not called.
        /// </summary>
        public void ConnectInit(Action initializedCallback = null)
        {
            this.initializedCallback = initializedCallback;
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // In Android test mode only the single test product is registered, and the configured
            // products are not.
            if (config.isAndroidStaticTest && Application.platform == RuntimePlatform.Android)
            {
                builder.AddProduct(STATIC_TEST, ProductType.Consumable, new IDs
                {
                    {config.androidStaticTestKey, GooglePlay.Name},
                    {config.androidStaticTestKey, MacAppStore.Name}
                });
            }
            else
            {
                for (int i = 0; i < config.products.Length; i++)
                {
                    var product = config.products[i];
                    var type = ProductType.Consumable;
                    // IapType maps to ProductType; any type other than NonConsume or Subscription
                    // stays Consumable.
                    type = product.Type == IapType.NonConsume ? ProductType.NonConsumable : type;
                    type = product.Type == IapType.Subscription ? ProductType.Subscription : type;

                    builder.AddProduct(product.Id, type, new IDs
                    {
                        {product.AndroidId, GooglePlay.Name},
                        {product.IosId, AppleAppStore.Name}
                    });
                }
            }
            // Asynchronous: the result arrives on this object through OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsProductPurchased(string productID)
        {
            // Reflects only the flag this module stored with SetBool, not a query to the store.
            return dataService.GetBool(productID, false);
        }

        public void PurchaseProduct(string productID, Action<bool> callBack)
        {
            // Registered before buying because BuyProductID can fail synchronously, and
            // PurchaseProductResult needs the entry.
            purchaseCallbacks[productID] = callBack;
            BuyProductID(productID);
        }

        private void PurchaseProductResult(string productID, bool result)
        {
            // A result for an ID with no pending callback is ignored, and nothing is stored.
            if (purchaseCallbacks.ContainsKey(productID))
            {
                purchaseCallbacks[productID].Invoke(result);
                // Removed after the call, so a second report for the same ID does not call it
                // again.
                purchaseCallbacks.Remove(productID);
                if (result)
                {
                    // Only success is recorded; a failure leaves any earlier stored flag
                    // unchanged.
                    dataService.SetBool(productID, result);
                }
            }
        }

        public bool IsInitialized()
        {
            return controller != null && extensions != null;
        }

        private void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                Product product;
                // In test mode on Android, where ConnectInit registered the test product, every
                // purchase request buys it instead of the requested product.
                if (config.isAndroidStaticTest && Application.platform == RuntimePlatform.Android)
                {
                    product = controller.products.WithID(STATIC_TEST);
                }
                else
                {
                    product = controller.products.WithID(productId);
                }

                // WithID returns null for an unregistered ID, and an unavailable product also
                // takes the failure path.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
                    controller.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log(
                        "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    PurchaseProductResult(productId, false);
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                PurchaseProductResult(productId, false);
            }
        }

        public void RestorePurchase(Dictionary<string, Action<bool>> callbacks, Action<bool> onRestoreDone)
        {
            restoreCallbacks = callbacks;
            this.onRestoreDone = onRestoreDone;
            isHaveProductRestore = false;
            Restore();
        }

        private void Restore()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                // onRestoreDone is set by RestorePurchase before this runs.
                onRestoreDone.Invoke(false);
                return;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                // Each requested product gets one callback. It is true only if the store holds a
                // receipt and the product is not yet marked purchased here; already recorded
                // products report false.
                foreach (var productID in restoreCallbacks.Keys)
                {
                    Product product = controller.products.WithID(productID);
                    if (product != null && product.hasReceipt && !IsProductPurchased(productID))
                    {
                        restoreCallbacks[productID].Invoke(true);
                        dataService.SetBool(productID, true);
                        isHaveProductRestore = true;
                    }
                    else
                    {
                        restoreCallbacks[productID].Invoke(false);
                    }
                }
                // Runs synchronously after the loop, reporting whether any product was restored.
                onRestoreDone.Invoke(isHaveProductRestore);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer ||
                     Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                var apple = extensions.GetExtension<IAppleExtensions>();
                // Restored transactions arrive through ProcessPurchase, which gives matching
                // restore callbacks true; this callback reports only the overall result of the
                // request.
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                    onRestoreDone.Invoke(result);
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
                onRestoreDone.Invoke(false);
            }
        }
        #region IStoreListener

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Unity IAP Module Init failed:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Off mobile platforms no receipt is checked, and every purchase counts as valid.
            bool validPurchase = true; // Presume valid for platforms with no R.V.

            // Unity IAP's validation logic is only included on these platforms.
            if (Application.isMobilePlatform)
            {
                // Prepare the validator with the secrets we prepared in the Editor
                // obfuscation window.
                var validator = new CrossPlatformValidator(
                    GooglePlayTangle.Data(),
                    AppleTangle.Data(),
                    Application.identifier);

                // Validate throws IAPSecurityException for a bad receipt, which marks the purchase
                // invalid; other exceptions are not caught here.
                try
                {
                    // On Google Play, result has a single product ID.
                    // On Apple stores, receipts contain multiple products.
                    var result = validator.Validate(args.purchasedProduct.receipt);
                    // For informational purposes, we list the receipt(s)
                    Debug.Log("Receipt is valid. Contents:");
                    foreach (var productReceipt in result)
                    {
                        Debug.Log(productReceipt.productID);
                        Debug.Log(productReceipt.purchaseDate);
                        Debug.Log(productReceipt.transactionID);
                    }
                }
                catch (IAPSecurityException)
                {
                    Debug.Log("Invalid receipt, not unlocking content");
                    validPurchase = false;
                }
            }

            if (validPurchase)
            {
                // Unlock the appropriate content here.
                string productId = args.purchasedProduct.definition.id;
                // A pending purchase callback takes precedence over a restore callback for the
                // same ID.
                if (purchaseCallbacks.ContainsKey(productId))
                {
                    PurchaseProductResult(productId, true);
                }
                else if (restoreCallbacks != null && restoreCallbacks.ContainsKey(productId))
                {
                    // Unlike the Android restore branch, this path does not store the purchased
                    // flag.
                    isHaveProductRestore = true;
                    restoreCallbacks[productId].Invoke(true);
                }
                else
                {
                    Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId));
                }
            }

            // Complete is returned even for invalid or unrecognized purchases, so the store treats
            // the transaction as finished.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            var productId = i.definition.id;
            // The failure reason is ignored; any failure reaches the caller as false.
            PurchaseProductResult(productId, false);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            this.extensions = extensions;
            if (initializedCallback != null)
            {
                initializedCallback.Invoke();
            }
        }

        /// <summary>
        /// Uses the controller directly, so it relies on OnInitialized having run and the ID being
        /// registered. Without the currency code it returns the decimal price converted with
        /// ToString.
        /// </summary>
        public string GetLocalizePrice(string productID, bool isContainCurrencyCode)
        {
            var product = controller.products.WithID(productID);
            string price = string.Empty;
            if (isContainCurrencyCode)
            {
                price = product.metadata.localizedPriceString;
            }
            else
            {
                price = product.metadata.localizedPrice.ToString();
            }

            return price;
        }

        #endregion

    }
}
