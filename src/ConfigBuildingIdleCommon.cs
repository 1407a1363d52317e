/// <summary>
/// One of the common idle hint texts (a text key), picked at random after the first hint of a day.
/// </summary>
public class BuildingIdleCommonInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "content")]
    public string content;
}

public class ConfigBuildingIdleCommon : ConfigTable<BuildingIdleCommonInfo>
{
    public int GetBuildingIdleCommonCount()
    {
        return m_DataByID.Count;
    }

    /// <summary>
    /// By the row id ("1", "2"...); null for an unknown id.
    /// </summary>
    public BuildingIdleCommonInfo GetBuildingIdleCommonInfo(string id)
    {
        return GetByID(id);
    }
}
