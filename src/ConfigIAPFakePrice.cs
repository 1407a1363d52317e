/// <summary>
/// Default prices of a product (its id), shown when the store gives none: price in US dollars,
/// cny in yuan, krw in won.
/// </summary>
public class ConfigIAPFakePriceInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "price")]
    public double price;

    [Config(Name = "cny")]
    public double cny;

    [Config(Name = "krw")]
    public double krw;
}

public class ConfigIAPFakePrice : ConfigTable<ConfigIAPFakePriceInfo>
{
    public ConfigIAPFakePriceInfo Get(string id)
    {
        return GetByID(id);
    }
}
