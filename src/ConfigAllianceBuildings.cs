/// <summary>
/// An alliance building kind and its durability: full (MaxDurability) and the level below which
/// a finished building stops working (InvalidDurability).
/// </summary>
public class AllianceBuildingStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "max_durability")]
    public long MaxDurability;

    [Config(Name = "invalid_durability")]
    public long InvalidDurability;
}

public class ConfigAllianceBuildings : ConfigTable<AllianceBuildingStaticInfo>
{
    private const string VALHALLA_ID = "alliance_valhalla";

    public AllianceBuildingStaticInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Internal id of the hall of valor (row "alliance_valhalla"), 0 when the table lacks it.
    /// </summary>
    public long AllianceValhallaConfigId
    {
        get
        {
            AllianceBuildingStaticInfo info = GetByID(VALHALLA_ID);
            return info != null ? info.internalId : 0;
        }
    }
}
