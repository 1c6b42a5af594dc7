// Stand-in for the Soomla Store billing SDK (SoomlaStore, StoreInventory, StoreEvents): billing answers
// unpaid. BuyItem completes no purchase and raises no purchase event, unless a test's own call has set
// StoreInventory.TestPaysPurchases, in which case the market purchase events are raised for the item.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    /// <summary>
    /// Declares only these two methods; the SDK's IStoreAssets also has GetCurrencies, GetGoods and
    /// GetCategories.
    /// </summary>
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets s_Assets;

        public static bool Initialize(IStoreAssets storeAssets)
        {
            if (storeAssets == null)
            {
                Debug.LogError("SoomlaStore.Initialize: no store assets");
                return false;
            }
            s_Assets = storeAssets;
            Debug.Log("SoomlaStore initialized with store assets version " + storeAssets.GetVersion());
            return true;
        }

        internal static PurchasableVirtualItem FindPurchasable(string itemId)
        {
            if (s_Assets == null)
                return null;
            // Only currency packs are searched in this stub; the SDK's store also finds
            // purchasable goods.
            foreach (VirtualCurrencyPack pack in s_Assets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0])
                if (pack != null && pack.ItemId == itemId)
                    return pack;
            return null;
        }
    }

    public static class StoreInventory
    {
        // Test hook: only a test's own call sets it; while false (always, outside tests) nothing is paid.
        public static bool TestPaysPurchases;

        static int s_TestOrder;

        public static void BuyItem(string itemId, string payload)
        {
            PurchasableVirtualItem item = SoomlaStore.FindPurchasable(itemId);
            if (item == null)
            {
                // The SDK throws VirtualItemNotFoundException for an unknown id; this stub logs an
                // error and returns.
                Debug.LogError("SoomlaStore: no purchasable item with id " + itemId + " in the store assets");
                return;
            }
            if (!TestPaysPurchases)
            {
                Debug.Log("SoomlaStore: purchase of " + itemId + " not paid (billing answers unpaid)");
                return;
            }
            s_TestOrder++;
            Dictionary<string, string> extra = new Dictionary<string, string> {
                { "orderId", "TEST." + s_TestOrder },
                { "purchaseToken", "test-token-" + s_TestOrder }
            };
            // No balance changes follow here, so a paid pack adds no currency, while the SDK also
            // gives the bought item.
            StoreEvents.RaiseMarketPurchase(item, payload, extra);
        }
    }

    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem> OnMarketRefund;
        public static event Action<EquippableVG> OnGoodEquipped;
        public static event Action<EquippableVG> OnGoodUnEquipped;
        public static event Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static event Action OnBillingSupported;
        public static event Action OnBillingNotSupported;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<string> OnUnexpectedErrorInStore;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;
        // (item, payload, extra: "orderId" and "purchaseToken")
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action OnIabServiceStarted;
        public static event Action OnIabServiceStopped;

        internal static void RaiseMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
        {
            if (OnMarketPurchaseStarted != null)
                OnMarketPurchaseStarted(item);
            if (OnMarketPurchase != null)
                OnMarketPurchase(item, payload, extra);
        }
    }
}
