using System.Collections.Generic;

/// <summary>
/// A scroll fragment: the item that is the fragment, how many make a scroll (combineReqValue,
/// see ConfigEquipmentScrollChipCombine for which scroll), its quality, level and the wood it sells
/// for.
/// </summary>
public class ConfigEquipmentScrollChipInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long itemID;

    [Config(Name = "combine_req_value")]
    public int combineReqValue;

    [Config(Name = "quality")]
    public int quality;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "sell_wood")]
    public long sellWood;
}

/// <summary>
/// The scroll fragments of one bag, see ConfigManager.GetEquipmentScrollChip.
/// </summary>
public class ConfigEquipmentScrollChip : ConfigTable<ConfigEquipmentScrollChipInfo>
{
    // The lookups give null when there is no such fragment.

    public ConfigEquipmentScrollChipInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public ConfigEquipmentScrollChipInfo GetDataByItemID(long itemId)
    {
        List<ConfigEquipmentScrollChipInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].itemID == itemId)
                return rows[i];
        }
        return null;
    }
}

/// <summary>
/// Which scroll a fragment combines into: one row per fragment and scroll.
/// </summary>
public class ConfigEquipmentScrollChipCombineInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "scroll_chip_id")]
    public long scrollChipID;

    [Config(Name = "scroll_id")]
    public long scrollID;
}

public class ConfigEquipmentScrollChipCombine : ConfigTable<ConfigEquipmentScrollChipCombineInfo>
{
    private Dictionary<long, List<long>> _targets = new Dictionary<long, List<long>>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _targets.Clear();
        List<ConfigEquipmentScrollChipCombineInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            List<long> targets;
            if (!_targets.TryGetValue(rows[i].scrollChipID, out targets))
            {
                targets = new List<long>();
                _targets.Add(rows[i].scrollChipID, targets);
            }
            targets.Add(rows[i].scrollID);
        }
    }

    /// <summary>
    /// The scroll internal ids a fragment combines into, null when it combines into none.
    /// </summary>
    public List<long> GetCombineTarget(long scrollChipId)
    {
        List<long> targets;
        _targets.TryGetValue(scrollChipId, out targets);
        return targets;
    }
}
