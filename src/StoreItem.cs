/// <summary>
/// One product of the billing store: its id and the price shown until the store reports its own.
/// </summary>
public class StoreItem
{
    public string ProductId;
    public float _DefaultPrice;

    public StoreItem(string productId, float defaultPrice)
    {
        ProductId = productId;
        _DefaultPrice = defaultPrice;
    }
}
