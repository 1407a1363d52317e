/// <summary>
/// A parliament position and its name key.
/// </summary>
public class ParliamentInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    public string Name
    {
        get { return Utils.XLAT(name); }
    }
}

public class ConfigParliament : ConfigTable<ParliamentInfo>
{
    public ParliamentInfo Get(string id)
    {
        return GetByID(id);
    }
}
