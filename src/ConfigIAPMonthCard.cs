using UnityEngine;

/// <summary>
/// A month card of the store: its name and description keys and what it costs (pay_id).
/// </summary>
public class IAPMonthCardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "pay_id")]
    public string pay_id;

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

public class ConfigIAPMonthCard : ConfigTable<IAPMonthCardInfo>
{
    /// <summary>
    /// The month card sold as the store product; null when none is.
    /// </summary>
    public IAPMonthCardInfo GetIAPMonthCardInfoByProductId(string productId)
    {
        foreach (IAPMonthCardInfo info in m_DataByInternalID.Values)
        {
            if (info.productId == productId)
                return info;
        }
        return null;
    }
}
