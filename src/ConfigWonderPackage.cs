/// <summary>
/// A royal package the king can send (wonder_package.json): its name key, how many of it can be
/// sent, and the items it holds.
/// </summary>
public class WonderPackageInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "max_number")]
    public long maxNumber;

    [Config(Name = "reward", CustomParse = true, CustomType = typeof(Reward))]
    public Reward reward = new Reward();
}

public class ConfigWonderPackage : ConfigTable<WonderPackageInfo>
{
    public WonderPackageInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
