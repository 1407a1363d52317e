/// <summary>
/// The idle hint of a building type: the two intro text keys shown the first time in a day.
/// </summary>
public class BuildingIdleInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "building_type")]
    public string buildingtype;

    [Config(Name = "intro_1")]
    public string intro_1;

    [Config(Name = "intro_2")]
    public string intro_2;
}

public class ConfigBuildingIdle : ConfigTable<BuildingIdleInfo>
{
    /// <summary>
    /// Null when the building type has no idle hint.
    /// </summary>
    public BuildingIdleInfo GetBuildingIdleInfoByBuildingType(string buildingType)
    {
        foreach (BuildingIdleInfo info in m_DataByInternalID.Values)
        {
            if (info.buildingtype == buildingType)
                return info;
        }
        return null;
    }
}
