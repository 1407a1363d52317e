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

    [Config(Name = "icon")]
    public string icon;

    // How often the timer chest shows the group's packages, relative to the other groups.
    [Config(Name = "chest_display_rate")]
    public int chestDisplayRate;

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
