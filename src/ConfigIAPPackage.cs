/// <summary>
/// One store package: what it costs (pay_id), the gold it gives and its reward groups.
/// </summary>
public class IAPPackageInfo : IAPPayInfo
{
    [Config(Name = "gold")]
    public int gold;

    [Config(Name = "bonus_gold")]
    public int bonus_gold;

    [Config(Name = "discount")]
    public int discount;

    [Config(Name = "reward_group_id")]
    public string reward_group_id;

    [Config(Name = "alliance_reward_group")]
    public string alliance_reward_group;
}

public class ConfigIAPPackage : ConfigTable<IAPPackageInfo>
{
    public IAPPackageInfo Get(string id)
    {
        return GetByID(id);
    }
}
