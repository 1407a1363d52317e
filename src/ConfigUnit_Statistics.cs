using System.Collections.Generic;
/// <summary>
/// One troop kind at one tier, id "<class>_t<level>" (cavalry_t10): its type ("basic" troops,
/// "trap"...), the building that trains it and the load one unit carries.
/// </summary>
public class Unit_StatisticsInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "type")]
    public string Type;

    [Config(Name = "from_building_type")]
    public string FromBuildingType;

    [Config(Name = "gather_capacity")]
    public float GatherCapacity;

    [Config(Name = "tier")]
    public int Troop_Tier;

    // Order among troops of the same tier.
    [Config(Name = "priority")]
    public int Priority;

    [Config(Name = "loc_name")]
    public string Troop_Name_LOC_ID;

    // The file name of the troop's picture; the callers put their folder in front.
    [Config(Name = "image")]
    public string Image;

    [Config(Name = "icon")]
    public string Troop_ICON;

    // Level of the training building that unlocks the troop.
    [Config(Name = "requirement_value_1")]
    public int Requirement_Value_1;

    [Config(Name = "troop_class")]
    public TroopType TroopClass = TroopType.invalid;

    public TroopType GetUnitType()
    {
        return TroopClass;
    }
}

public class ConfigUnit_Statistics : ConfigTable<Unit_StatisticsInfo>
{
    public Unit_StatisticsInfo GetData(string id)
    {
        return GetByID(id);
    }

    public Unit_StatisticsInfo GetData(string unitClass, int level)
    {
        return GetByID(unitClass + "_t" + level);
    }

    /// <summary>
    /// The units trained in buildings of this type, in row order.
    /// </summary>
    public List<Unit_StatisticsInfo> GetUnitsFromBuilding(string buildingType)
    {
        List<Unit_StatisticsInfo> rows = GetRows();
        List<Unit_StatisticsInfo> units = new List<Unit_StatisticsInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].FromBuildingType == buildingType)
                units.Add(rows[i]);
        }
        return units;
    }
}
