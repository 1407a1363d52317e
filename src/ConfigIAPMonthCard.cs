/// <summary>
/// A month card of the store: its name and description keys and what it costs (pay_id).
/// </summary>
public class IAPMonthCardInfo : IAPPayInfo
{
    [Config(Name = "name")]
    public string name;

    [Config(Name = "description")]
    public string description;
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
