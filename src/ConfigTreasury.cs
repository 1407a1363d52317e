/// <summary>
/// A vault savings slot: how many days the gold stays locked in it.
/// </summary>
public class TreasuryInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "duration")]
    public int duration;
}

public class ConfigTreasury : ConfigTable<TreasuryInfo>
{
    /// <summary>By the slot id (the row's internal id); null for an unknown slot.</summary>
    public TreasuryInfo Get(long slotId)
    {
        return GetByInternalID(slotId);
    }
}
