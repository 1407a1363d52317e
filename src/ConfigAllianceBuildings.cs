using System.Collections.Generic;

/// <summary>
/// An alliance building kind and its durability: full (MaxDurability) and the level below which
/// a finished building stops working (InvalidDurability). type is its category (0 fortress,
/// 1 other main buildings, 2 warehouse, 8 hospital...); a super mine names the resource it
/// gives (ResourceType, "food", "wood"...).
/// </summary>
public class AllianceBuildingStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "type")]
    public int type;

    [Config(Name = "build_name")]
    public string BuildName;

    [Config(Name = "resource_type")]
    public string ResourceType;

    public string LocalName
    {
        get { return Utils.XLAT(BuildName); }
    }

    [Config(Name = "max_durability")]
    public long MaxDurability;

    [Config(Name = "invalid_durability")]
    public long InvalidDurability;

    /// <summary>
    /// In an alliance war: the ore of the building that cannot be plundered, and the amount the
    /// building is meant to hold.
    /// </summary>
    [Config(Name = "ac_ore_protect")]
    public long AcOreProtect;

    [Config(Name = "ac_ore_recommend")]
    public long AcOreRecommend;
}

public class ConfigAllianceBuildings : ConfigTable<AllianceBuildingStaticInfo>
{
    private const string VALHALLA_ID = "alliance_valhalla";

    public AllianceBuildingStaticInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public AllianceBuildingStaticInfo Get(string id)
    {
        return GetByID(id);
    }

    /// <summary>
    /// Every building of a category, in internal id order.
    /// </summary>
    public List<AllianceBuildingStaticInfo> GetTotalBuildings(int type)
    {
        List<AllianceBuildingStaticInfo> rows = GetRows();
        return rows.FindAll(info => info.type == type);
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
