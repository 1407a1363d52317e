/// <summary>
/// The store offer of a phantom dragon item: the item it sells, what it costs (pay_id) and the
/// store group the purchase is reported under.
/// </summary>
public class IAPDragonPhantom : IAPPayInfo
{
    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "group_name")]
    public string IapGroupName;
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
