using UnityEngine;

/// <summary>
/// The store offer of a phantom dragon item: the item it sells, what it costs (pay_id) and the
/// store group the purchase is reported under.
/// </summary>
public class IAPDragonPhantom
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "pay_id")]
    public string pay_id;

    [Config(Name = "group_name")]
    public string IapGroupName;

    /// <summary>
    /// The store product of pay_id, found as IAPPackageInfo.productId finds it.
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

public class ConfigIAPDragonPhantom : ConfigTable<IAPDragonPhantom>
{
    /// <summary>
    /// The offer that sells the item; null when none does.
    /// </summary>
    public IAPDragonPhantom GetByItemID(long itemId)
    {
        foreach (IAPDragonPhantom info in m_DataByInternalID.Values)
        {
            if (info.itemId == itemId)
                return info;
        }
        return null;
    }
}
