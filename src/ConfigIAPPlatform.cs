using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store product that sells a pay_id on one store (platform: "google", "ios", "onestore",
/// "alipay", ...).
/// </summary>
public class IAPPlatformInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "platform")]
    public string platform;

    [Config(Name = "pay_id")]
    public string pay_id;

    [Config(Name = "product_id")]
    public string product_id;
}

public class ConfigIAPPlatform : ConfigTable<IAPPlatformInfo>
{
    /// <summary>
    /// The row for pay_id on the store of the running platform: the App Store on iOS, Google Play
    /// everywhere else (Android and the editor). Null when there is none.
    /// </summary>
    public IAPPlatformInfo Get(RuntimePlatform runtimePlatform, string pay_id)
    {
        string platform = runtimePlatform == RuntimePlatform.IPhonePlayer ? "ios" : "google";
        foreach (IAPPlatformInfo info in m_DataByInternalID.Values)
        {
            if (info.platform == platform && info.pay_id == pay_id)
                return info;
        }
        return null;
    }

    /// <summary>
    /// Every product of one store, in internal id order.
    /// </summary>
    public List<IAPPlatformInfo> GetAll(string platform)
    {
        return GetRows().FindAll(info => info.platform == platform);
    }
}
