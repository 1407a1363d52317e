/// <summary>
/// An offer of the Merlin trials' exchange store (a config row): the item and amount it gives, its
/// price in Merlin coins, the store category it is listed under and its place in the list.
/// </summary>
public class MerlinTrialsShopInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "category")]
    public string category;

    [Config(Name = "priority")]
    public int priority;

    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "item_count")]
    public int itemCount;

    [Config(Name = "price")]
    public long price;
}
