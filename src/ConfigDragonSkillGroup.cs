/// <summary>
/// A dragon skill as a whole (the levels in ConfigDragonSkillMain share it): its name and icon.
/// </summary>
public class ConfigDragonSkillGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "localization_name")]
    public string localization_name;

    [Config(Name = "image")]
    public string image;

    public string IconPath
    {
        get { return "Texture/Dragon/Skills/" + image; }
    }
}

public class ConfigDragonSkillGroup : ConfigTable<ConfigDragonSkillGroupInfo>
{
    /// <summary>
    /// Null for an unknown group.
    /// </summary>
    public ConfigDragonSkillGroupInfo GetDragonSkillGroupInfo(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
