using UnityEngine;

/// <summary>
/// A row of a store table sold through pay_id: its product in the store.
/// </summary>
public class IAPPayInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "pay_id")]
    public string pay_id;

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

/// <summary>
/// A store table of rows sold through pay_id.
/// </summary>
public class ConfigIAPPayTable<T> : ConfigTable<T> where T : IAPPayInfo, new()
{
    /// <summary>
    /// The row sold as the store product; null when none is.
    /// </summary>
    public T GetByProductId(string productId)
    {
        foreach (T info in m_DataByInternalID.Values)
        {
            if (info.productId == productId)
                return info;
        }
        return null;
    }
}
