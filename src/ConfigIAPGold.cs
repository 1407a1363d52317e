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

public class ConfigIAPGold : ConfigIAPPayTable<IAPGoldInfo>
{
}
