/// <summary>
/// A help text: the localization keys of its title and description.
/// </summary>
public class HelpInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "title")]
    public string title;

    [Config(Name = "description")]
    public string description;
}

public class ConfigHelp : ConfigTable<HelpInfo>
{
    public HelpInfo GetData(string id)
    {
        return GetByID(id);
    }

    public HelpInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
