/// <summary>
/// One reward an altar summon can give: the item and how many of it.
/// </summary>
public class ConfigAltarSummonRewardMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "item_count")]
    public long itemCount;
}

public class ConfigAltarSummonRewardMain : ConfigTable<ConfigAltarSummonRewardMainInfo>
{
    /// <summary>
    /// Null for an unknown reward.
    /// </summary>
    public ConfigAltarSummonRewardMainInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Every reward, in internal id order.
    /// </summary>
    public System.Collections.Generic.List<ConfigAltarSummonRewardMainInfo> GetAllData()
    {
        return GetRows();
    }
}
