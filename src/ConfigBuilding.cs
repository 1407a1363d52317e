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

    /// <summary>
    /// Seconds to build this level.
    /// </summary>
    [Config(Name = "build_time")]
    public double Build_Time;

    /// <summary>
    /// 1 when the building may be torn down.
    /// </summary>
    [Config(Name = "destroyed")]
    public int Destrotyed;

    // Up to three benefits of the level: a property internal id as text (empty when the slot is
    // unused) and its value.
    [Config(Name = "benefit_id_1")]
    public string Benefit_ID_1 = string.Empty;

    [Config(Name = "benefit_value_1")]
    public double Benefit_Value_1;

    [Config(Name = "benefit_id_2")]
    public string Benefit_ID_2 = string.Empty;

    [Config(Name = "benefit_value_2")]
    public double Benefit_Value_2;

    [Config(Name = "benefit_id_3")]
    public string Benefit_ID_3 = string.Empty;

    [Config(Name = "benefit_value_3")]
    public double Benefit_Value_3;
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
    /// The highest level of a building type, 0 for an unknown type.
    /// </summary>
    public int GetMaxLevelByType(string type)
    {
        int max = 0;
        foreach (BuildingInfo info in m_DataByInternalID.Values)
        {
            if (info.Type == type && info.Building_Lvl > max)
                max = info.Building_Lvl;
        }
        return max;
    }

    /// <summary>
    /// The building types of the table, each once.
    /// </summary>
    public List<string> GetTypes()
    {
        List<string> types = new List<string>();
        foreach (BuildingInfo info in m_DataByInternalID.Values)
        {
            if (!types.Contains(info.Type))
                types.Add(info.Type);
        }
        return types;
    }

    /// <summary>
    /// The rows of a building type, lowest level first.
    /// </summary>
    public List<BuildingInfo> GetLevels(string type)
    {
        List<BuildingInfo> levels = new List<BuildingInfo>();
        foreach (BuildingInfo info in m_DataByInternalID.Values)
        {
            if (info.Type == type)
                levels.Add(info);
        }
        levels.Sort(delegate(BuildingInfo a, BuildingInfo b) { return a.Building_Lvl.CompareTo(b.Building_Lvl); });
        return levels;
    }

    /// <summary>
    /// By the "type_level" key ("farm_3"); null when there is no such row.
    /// </summary>
    public BuildingInfo GetData(string typeLevel)
    {
        BuildingInfo info;
        _byTypeLevel.TryGetValue(typeLevel, out info);
        return info;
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
