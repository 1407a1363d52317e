using System.Collections.Generic;

/// <summary>
/// A fallen knight of the event: the NPC it is (NpcId, an NPC table internal id) and the points
/// defeating it gives.
/// </summary>
public class FallenKnightMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "npc_id")]
    public string NpcId;

    [Config(Name = "score")]
    public long Score;
}

public class ConfigFallenKnightMain : ConfigTable<FallenKnightMainInfo>
{
    public List<FallenKnightMainInfo> GetFallenKnightMainList()
    {
        return GetRows();
    }
}
