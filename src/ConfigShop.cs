using System.Collections.Generic;

/// <summary>
/// A shop offer ("shopitem_build_queue_middle"): the item it sells, its gold price and how many
/// may be bought at once.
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
}

public class ConfigShop : ConfigTable<ShopStaticInfo>
{
    private Dictionary<long, ShopStaticInfo> _byItem = new Dictionary<long, ShopStaticInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byItem.Clear();
        // When several offers sell one item, the first by internal id is the one found.
        List<ShopStaticInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (!_byItem.ContainsKey(rows[i].Item_InternalId))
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

    public ShopStaticInfo GetShopInfoByItemInternalId(long itemInternalId)
    {
        ShopStaticInfo info;
        _byItem.TryGetValue(itemInternalId, out info);
        return info;
    }
}
