using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One level of a city building: its name key and what it produces (GenerateInHour per hour) and
/// stores (Storage).
/// </summary>
public class BuildingInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "type")]
    public string Type;

    [Config(Name = "level")]
    public int Building_Lvl;

    [Config(Name = "loc_id")]
    public string Building_LOC_ID;

    [Config(Name = "generate_in_hour")]
    public double GenerateInHour;

    [Config(Name = "storage")]
    public double Storage;
}

public class ConfigBuilding : ConfigTable<BuildingInfo>
{
    private Dictionary<string, BuildingInfo> _byTypeLevel = new Dictionary<string, BuildingInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byTypeLevel.Clear();
        foreach (BuildingInfo info in m_DataByInternalID.Values)
            _byTypeLevel[info.Type + "_" + info.Building_Lvl] = info;
    }

    /// <summary>
    /// The row with this internal id, or null.
    /// </summary>
    public BuildingInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Null when the building type has no such level.
    /// </summary>
    public BuildingInfo GetData(string type, int level)
    {
        BuildingInfo info;
        _byTypeLevel.TryGetValue(type + "_" + level, out info);
        return info;
    }
}
