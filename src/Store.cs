using System;
using System.Collections.Generic;

/// <summary>
/// Real-money purchases through the billing plug-in (InAppPurchaseManager): the products on sale,
/// buying one, and restoring earlier purchases. Every answer comes back through a callback.
/// </summary>
public class Store
{
    static List<StoreItem> _StoreItems;

    public static int GemsPurchaseCancelCount
    {
        get
        {
            return LocalStorage.Instance.GetIntOrDefault("gems_purchase_cancel");
        }
        set
        {
            LocalStorage.Instance.SetInt("gems_purchase_cancel", value);
        }
    }

    /// <summary>
    /// Every character with a product id (priced by its default level, e.g. level 3 at 2.99) and
    /// the energy refill.
    /// </summary>
    static List<StoreItem> StoreItems
    {
        get
        {
            if (_StoreItems == null)
            {
                _StoreItems = new List<StoreItem>();
                foreach (Character character in CharacterManager.AllCharacters)
                {
                    if (!string.IsNullOrEmpty(character.ProductId))
                    {
                        _StoreItems.Add(new StoreItem(character.ProductId, character.DefaultLevel - 0.01f));
                    }
                }
                _StoreItems.Add(new StoreItem(Settings.EnergyProductId, 0.99f));
            }
            return _StoreItems;
        }
    }

    public static StoreItem GetStoreItemByIdentifier(string productId)
    {
        return Util.FirstOrDefault(StoreItems, item => item.ProductId == productId);
    }

    /// <summary>
    /// Buys the character; on Success it is already in the inventory when the callback runs.
    /// </summary>
    public static void Purchase(Character character, Action<PurchaseStatus> callback)
    {
        Purchase(character.ProductId, (PurchaseStatus status) =>
        {
            if (status == PurchaseStatus.Success && !character.IsPurchased)
            {
                PlayerProfile.AddCharacterToInventory(character);
                PlayerProfile.Save();
            }
            if (callback != null)
            {
                callback(status);
            }
        });
    }

    /// <summary>
    /// An id that is not on sale fails at once without reaching the store.
    /// </summary>
    public static void Purchase(string productId, Action<PurchaseStatus> callback)
    {
        StoreItem item = GetStoreItemByIdentifier(productId);
        if (item == null)
        {
            Util.Log("[Store] Unknown product - " + productId);
            if (callback != null)
            {
                callback(PurchaseStatus.Failure);
            }
            return;
        }

        Util.Log("[Store] Purchase - " + productId);
        InAppPurchaseManager.Instance.BuyProduct(productId, (PurchaseStatus status) =>
        {
            Util.Log("[Store] Purchase " + productId + " - " + status);
            if (status == PurchaseStatus.Success)
            {
                GAEvents.LogTransaction(item);
            }
            if (callback != null)
            {
                callback(status);
            }
        });
    }

    /// <summary>
    /// Reports RestoreSuccessful when the store finished restoring, Failure otherwise.
    /// </summary>
    public static void RestorePurchases(Action<PurchaseStatus> callback)
    {
        Util.Log("[Store] RestorePurchases");
        InAppPurchaseManager.Instance.RestoreTransactions((bool success) =>
        {
            if (callback != null)
            {
                callback(success ? PurchaseStatus.RestoreSuccessful : PurchaseStatus.Failure);
            }
        });
    }
}
