using System.Collections.Generic;

/// <summary>
/// A difficulty level of the fallen knight event (ID is the level) and the alliance points it
/// needs.
/// </summary>
public class FallenKnightDifficultInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "require_score")]
    public long RequireScore;
}

public class ConfigFallenKnightDifficult : ConfigTable<FallenKnightDifficultInfo>
{
    /// <summary>
    /// The levels, lowest first (internal id order).
    /// </summary>
    public List<FallenKnightDifficultInfo> GetFallenKnightDifficultList()
    {
        return GetRows();
    }
}
