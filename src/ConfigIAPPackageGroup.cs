/// <summary>
/// A group of store packages: its name, kind (type), order in the store (priority) and poster.
/// </summary>
public class IAPPackageGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "type")]
    public int type;

    [Config(Name = "priority")]
    public int priority;

    [Config(Name = "graph")]
    public string graph;

    public string GraphPath
    {
        get { return "Texture/IAP/" + graph; }
    }
}

public class ConfigIAPPackageGroup : ConfigTable<IAPPackageGroupInfo>
{
    public IAPPackageGroupInfo Get(string id)
    {
        return GetByID(id);
    }
}
