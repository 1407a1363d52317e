using System.Collections.Generic;

/// <summary>
/// A shop offer ("shopitem_build_queue_middle"): the item it sells, its price (in gold, or in the
/// currency item of its store) and how many may be bought at once.
/// </summary>
public class ShopStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "item_internal_id")]
    public long Item_InternalId;

    [Config(Name = "price")]
    public int Price;

    [Config(Name = "max_buy_count")]
    public int MaxBuyCount;

    // The store the offer belongs to ("dk_dungeon_shop"); empty for the gold shop.
    [Config(Name = "group")]
    public string Group;

    // The item the price is paid in; empty for gold.
    [Config(Name = "currency")]
    public string Currency;
}

public class ConfigShop : ConfigTable<ShopStaticInfo>
{
    private Dictionary<long, ShopStaticInfo> _byItem = new Dictionary<long, ShopStaticInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byItem.Clear();
        // When several offers sell one item, the first by internal id is the one found; the offers
        // of a store paid in its own currency are not the gold shop's.
        List<ShopStaticInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (!_byItem.ContainsKey(rows[i].Item_InternalId) && string.IsNullOrEmpty(rows[i].Group))
                _byItem.Add(rows[i].Item_InternalId, rows[i]);
        }
    }

    // The lookups give null when there is no such offer.

    public ShopStaticInfo GetShopData(string id)
    {
        return GetByID(id);
    }

    public ShopStaticInfo GetShopDataByInternalId(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The offers of one store, in internal id order.
    /// </summary>
    public List<ShopStaticInfo> GetShopDatasByGroup(string group)
    {
        return GetRows().FindAll(row => row.Group == group);
    }

    public ShopStaticInfo GetShopInfoByItemInternalId(long itemInternalId)
    {
        ShopStaticInfo info;
        _byItem.TryGetValue(itemInternalId, out info);
        return info;
    }
}
