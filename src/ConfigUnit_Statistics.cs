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
}
