/*
 * Store purchases keyed by product id. ServicesManager calls ConnectInit with a callback that
 * raises SET_LOCALIZED_PRICE, and IapRubyUI then reads GetLocalizePrice with the currency code
 * included.
 */
using System;
using System.Collections.Generic;

namespace Root
{
    public interface IInAppPurchaseService
    {
        void ConnectInit(Action initializedCallback = null);

        bool IsInitialized();

        bool IsProductPurchased(string productID);

        void PurchaseProduct(string productID, Action<bool> callBack);

        void RestorePurchase(Dictionary<string, Action<bool>> callbacks, Action<bool> onRestoreDone);

        string GetLocalizePrice(string productID, bool isContainCurrencyCode);
    }
}
