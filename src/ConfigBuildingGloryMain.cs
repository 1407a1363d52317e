using System.Collections.Generic;

/// <summary>
/// One prestige (glory) level of a building type: the benefits it gives, what reaching it needs
/// (an item count and a building level) and the power it adds. The next level of the same type
/// follows it; the last one has none.
/// </summary>
public class BuildingGloryMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "building_type")]
    public string BuildingType;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    [Config(Name = "req_item_id")]
    public long reqItemId;

    [Config(Name = "req_item_count")]
    public int ReqItemCount;

    [Config(Name = "req_building_min_level")]
    public long ReqBuildingMinLevel;

    [Config(Name = "power")]
    public long power;

    /// <summary>The IAP package group that sells the required item.</summary>
    [Config(Name = "iap_package_id")]
    public long iapPackageId;

    /// <summary>The following level of the same building type; null at the top.</summary>
    public BuildingGloryMainInfo NextBuildingGloryMainInfo
    {
        get { return ConfigManager.inst.DB_BuildingGloryMain.GetNextBuildingGloryInfo(internalId); }
    }

    public bool IsMaxGlory
    {
        get { return NextBuildingGloryMainInfo == null; }
    }

    /// <summary>The top prestige level of the building type.</summary>
    public int BuildingGloryMaxLevel
    {
        get { return ConfigManager.inst.DB_BuildingGloryMain.GetMaxLevel(BuildingType); }
    }
}

public class ConfigBuildingGloryMain : ConfigTable<BuildingGloryMainInfo>
{
    /// <summary>All levels of all building types, in internal id order.</summary>
    public List<BuildingGloryMainInfo> GetBuildingGloryMainInfoList()
    {
        return GetRows();
    }

    /// <summary>The level after the row's, of the same building type; null when there is none.</summary>
    public BuildingGloryMainInfo GetNextBuildingGloryInfo(long internalId)
    {
        BuildingGloryMainInfo current = GetByInternalID(internalId);
        if (current == null)
            return null;
        foreach (BuildingGloryMainInfo info in m_DataByInternalID.Values)
        {
            if (info.BuildingType == current.BuildingType && info.level == current.level + 1)
                return info;
        }
        return null;
    }

    public int GetMaxLevel(string buildingType)
    {
        int max = 0;
        foreach (BuildingGloryMainInfo info in m_DataByInternalID.Values)
        {
            if (info.BuildingType == buildingType && info.level > max)
                max = info.level;
        }
        return max;
    }
}
