using System.Collections.Generic;

/// <summary>
/// Row of the merged platform table: one pay_id with the product id of each project (store app)
/// that sells it, { "pay_id": "gold_499", "product_ids": { "<project>": "<product id>" } }.
/// </summary>
public class IAPPlatformInfoNew
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "pay_id")]
    public string pay_id;

    [Config(Name = "product_ids")]
    public Dictionary<string, string> product_ids = new Dictionary<string, string>();

    /// <summary>
    /// Empty when the project does not sell this pay_id.
    /// </summary>
    public string GetProductID(string project)
    {
        string productId;
        if (project != null && product_ids.TryGetValue(project, out productId))
            return productId;
        return string.Empty;
    }
}

public class ConfigIAPPlatformNew : ConfigTable<IAPPlatformInfoNew>
{
    public List<IAPPlatformInfoNew> GetAll()
    {
        return GetRows();
    }

    /// <summary>
    /// The product that sells pay_id in the current project (PaymentManager.Project); empty when
    /// there is none.
    /// </summary>
    public string GetProductID(string pay_id)
    {
        foreach (IAPPlatformInfoNew info in m_DataByInternalID.Values)
        {
            if (info.pay_id == pay_id)
                return info.GetProductID(PaymentManager.Instance.Project);
        }
        return string.Empty;
    }
}
