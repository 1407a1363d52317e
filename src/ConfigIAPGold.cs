/// <summary>
/// A gold package of the store: what it costs (pay_id), the gold it gives and how often it can be
/// bought (an IAPGoldType).
/// </summary>
public class IAPGoldInfo : IAPPayInfo
{
    [Config(Name = "gold")]
    public int gold;

    [Config(Name = "type")]
    public int type;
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
