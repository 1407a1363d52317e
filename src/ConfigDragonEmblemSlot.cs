/// <summary>
/// One dragon emblem slot: the index it has on the dragon and the kind of emblem it takes.
/// </summary>
public class ConfigDragonEmblemSlotInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "slot_index")]
    public long slotIndex;

    [Config(Name = "emblem_type")]
    public long emblemType;
}

public class ConfigDragonEmblemSlot : ConfigTable<ConfigDragonEmblemSlotInfo>
{
    /// <summary>
    /// The kind of emblem a slot takes; 0 for an unknown slot.
    /// </summary>
    public long GetEmblemTypeBySlotID(long slotIndex)
    {
        foreach (ConfigDragonEmblemSlotInfo info in m_DataByInternalID.Values)
        {
            if (info.slotIndex == slotIndex)
                return info.emblemType;
        }
        return 0;
    }
}
