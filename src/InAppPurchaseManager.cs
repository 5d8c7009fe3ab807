using System;
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// Talks to the billing plug-in (Soomla): starts purchases and restores, and turns the store's
/// events back into the callbacks Store hands in.
/// </summary>
public class InAppPurchaseManager
{
    static InAppPurchaseManager _Instance;

    Dictionary<string, Action<PurchaseStatus>> m_PendingPurchases = new Dictionary<string, Action<PurchaseStatus>>();
    Action<bool> m_RestoreCallback;

    public static InAppPurchaseManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new InAppPurchaseManager();
            }
            return _Instance;
        }
    }

    InAppPurchaseManager()
    {
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketPurchaseFailed += OnMarketPurchaseFailed;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        StoreEvents.OnMarketItemsRefreshFailed += OnMarketItemsRefreshFailed;
    }

    /// <summary>
    /// Asks the store for its current product details; until they come the items keep their
    /// default prices.
    /// </summary>
    public void RequestProductData()
    {
        Util.Log("[InAppPurchaseManager] RequestProductData");
        SoomlaStore.RefreshMarketItemsDetails();
    }

    public void BuyProduct(string productId, Action<PurchaseStatus> callback)
    {
        // A second purchase of the same product replaces the waiting callback.
        m_PendingPurchases[productId] = callback;
        StoreInventory.BuyItem(productId);
    }

    public void RestoreTransactions(Action<bool> callback)
    {
        m_RestoreCallback = callback;
        SoomlaStore.RestoreTransactions();
    }

    void OnMarketPurchase(string productId)
    {
        Action<PurchaseStatus> callback;
        if (m_PendingPurchases.TryGetValue(productId, out callback))
        {
            m_PendingPurchases.Remove(productId);
            if (callback != null)
            {
                callback(PurchaseStatus.Success);
            }
        }
        else
        {
            // A purchase the store restored: a character goes back into the inventory.
            Character character = CharacterManager.GetCharacterByProductid(productId);
            if (character != null && !character.IsPurchased)
            {
                PlayerProfile.AddCharacterToInventory(character);
            }
        }
    }

    void OnMarketPurchaseFailed(string productId, string reason)
    {
        Util.Log("[InAppPurchaseManager] Purchase failed - " + productId + " " + reason);
        Action<PurchaseStatus> callback;
        if (m_PendingPurchases.TryGetValue(productId, out callback))
        {
            m_PendingPurchases.Remove(productId);
            if (callback != null)
            {
                callback(PurchaseStatus.Failure);
            }
        }
    }

    void OnRestoreTransactionsFinished(bool success)
    {
        Util.Log("[InAppPurchaseManager] Restore finished - " + success);
        Action<bool> callback = m_RestoreCallback;
        m_RestoreCallback = null;
        if (callback != null)
        {
            callback(success);
        }
    }

    void OnMarketItemsRefreshFailed(string reason)
    {
        Util.Log("[InAppPurchaseManager] Product data unavailable, default prices kept - " + reason);
    }
}
