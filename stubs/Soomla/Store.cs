// Stand-in for the Soomla store plug-in (Soomla.Store): the billing service. It answers unpaid: a purchase fails, a
// restore finds nothing and product details cannot be fetched. Only a test's own call may set SoomlaStore.TestPaid.
// Answers are raised through StoreEvents: a restore's on the next frame, as the store answers later; the others at
// once, inside the call.
using System;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        /// <summary>
        /// A purchase went through; the argument is the product id.
        /// </summary>
        public static event Action<string> OnMarketPurchase;

        /// <summary>
        /// A purchase failed; the arguments are the product id and the store's reason.
        /// </summary>
        public static event Action<string, string> OnMarketPurchaseFailed;

        /// <summary>
        /// A restore ended; true when the store answered (no purchase is restored here).
        /// </summary>
        public static event Action<bool> OnRestoreTransactionsFinished;

        /// <summary>
        /// Product details could not be fetched; the argument is the reason.
        /// </summary>
        public static event Action<string> OnMarketItemsRefreshFailed;

        internal static void RaisePurchase(string productId)
        {
            if (OnMarketPurchase != null)
            {
                OnMarketPurchase(productId);
            }
        }

        internal static void RaisePurchaseFailed(string productId, string reason)
        {
            if (OnMarketPurchaseFailed != null)
            {
                OnMarketPurchaseFailed(productId, reason);
            }
        }

        internal static void RaiseRestoreFinished(bool success)
        {
            if (OnRestoreTransactionsFinished != null)
            {
                OnRestoreTransactionsFinished(success);
            }
        }

        internal static void RaiseItemsRefreshFailed(string reason)
        {
            if (OnMarketItemsRefreshFailed != null)
            {
                OnMarketItemsRefreshFailed(reason);
            }
        }
    }

    public static class SoomlaStore
    {
        /// <summary>
        /// When true, purchases succeed. Only a test's own call may set it; nothing in src or host sets it.
        /// </summary>
        public static bool TestPaid = false;

        public static void RestoreTransactions()
        {
            Console.WriteLine("[Soomla] Restore: no purchase to restore");
            GameObject go = new GameObject("SoomlaRestore");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<SoomlaRestore>();
        }

        public static void RefreshMarketItemsDetails()
        {
            Console.WriteLine("[Soomla] Product details unavailable");
            StoreEvents.RaiseItemsRefreshFailed("Product details unavailable");
        }
    }

    /// <summary>
    /// Hidden: answers a restore on the frame after it was asked for, then goes.
    /// </summary>
    public class SoomlaRestore : MonoBehaviour
    {
        void Update()
        {
            StoreEvents.RaiseRestoreFinished(true);
            Destroy(gameObject);
        }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string productId)
        {
            if (SoomlaStore.TestPaid)
            {
                Console.WriteLine("[Soomla] Purchase of " + productId + " paid");
                StoreEvents.RaisePurchase(productId);
            }
            else
            {
                Console.WriteLine("[Soomla] Purchase of " + productId + " refused: payment not made");
                StoreEvents.RaisePurchaseFailed(productId, "Payment not made");
            }
        }
    }
}
