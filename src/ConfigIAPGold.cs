using UnityEngine;

/// <summary>
/// A gold package of the store: what it costs (pay_id), the gold it gives and how often it can be
/// bought (an IAPGoldType).
/// </summary>
public class IAPGoldInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "pay_id")]
    public string pay_id;

    [Config(Name = "gold")]
    public int gold;

    [Config(Name = "type")]
    public int type;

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

public class ConfigIAPGold : ConfigTable<IAPGoldInfo>
{
    /// <summary>
    /// The gold package sold as the store product; null when none is.
    /// </summary>
    public IAPGoldInfo GetByProductId(string productId)
    {
        foreach (IAPGoldInfo info in m_DataByInternalID.Values)
        {
            if (info.productId == productId)
                return info;
        }
        return null;
    }
}
