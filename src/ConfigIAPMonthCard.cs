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

public class ConfigIAPMonthCard : ConfigIAPPayTable<IAPMonthCardInfo>
{
    public IAPMonthCardInfo GetIAPMonthCardInfoByProductId(string productId)
    {
        return GetByProductId(productId);
    }
}
