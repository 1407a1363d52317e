using System.Collections.Generic;

/// <summary>
/// One entry of a drop (a reward bundle named by DropId): MinValue to MaxValue of item ItemId.
/// </summary>
public class DropMainData
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "drop_id")]
    public string DropId;

    [Config(Name = "item_id")]
    public long ItemId;

    [Config(Name = "min_value")]
    public int MinValue;

    [Config(Name = "max_value")]
    public int MaxValue;
}

public class ConfigDropMain : ConfigTable<DropMainData>
{
    /// <summary>
    /// The entries of a drop, in internal id order; empty when there are none.
    /// </summary>
    public List<DropMainData> GetDropMainDataList(string dropId)
    {
        List<DropMainData> rows = GetRows();
        return rows.FindAll(x => x.DropId == dropId);
    }
}
