/// <summary>
/// A boost item's effect: which item gives it and of which type the boost is.
/// </summary>
public class BoostStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "item_internal_id")]
    public long Item_InternalId;

    [Config(Name = "type")]
    public BoostType Type = BoostType.none;
}

public class ConfigBoosts : ConfigTable<BoostStaticInfo>
{
    /// <summary>
    /// The boost the item gives; null for an item that gives none.
    /// </summary>
    public BoostStaticInfo GetBoostByItemInternalId(long itemInternalId)
    {
        foreach (BoostStaticInfo info in m_DataByInternalID.Values)
        {
            if (info.Item_InternalId == itemInternalId)
                return info;
        }
        return null;
    }
}
