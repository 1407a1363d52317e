using UnityEngine;

/// <summary>
/// One store package: what it costs (pay_id), the gold it gives and its reward groups.
/// </summary>
public class IAPPackageInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "pay_id")]
    public string pay_id;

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

    /// <summary>
    /// The store product of pay_id: from the merged platform table when PaymentManager enables it,
    /// otherwise from the table of the running platform; empty for an unknown pay_id.
    /// </summary>
    public string productId
    {
        get
        {
            if (PaymentManager.Instance.IsOpenConfigMerge)
                return ConfigManager.inst.DB_IAPPlatform_New.GetProductID(pay_id);

            IAPPlatformInfo platformInfo = ConfigManager.inst.DB_IAPPlatform.Get(Application.platform, pay_id);
            if (platformInfo != null)
                return platformInfo.product_id;
            return string.Empty;
        }
    }
}

public class ConfigIAPPackage : ConfigTable<IAPPackageInfo>
{
    public IAPPackageInfo Get(string id)
    {
        return GetByID(id);
    }
}
