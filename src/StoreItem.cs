/// <summary>
/// One product of the billing store: its id and the price shown until the store reports its own.
/// </summary>
public class StoreItem
{
    public string ProductId;
    public string Name;
    public float _DefaultPrice;

    public StoreItem(string productId, string name, float defaultPrice)
    {
        ProductId = productId;
        Name = name;
        _DefaultPrice = defaultPrice;
    }
}
