using System.Collections.Generic;

/// <summary>
/// One step of a suit's set bonus: worn together, equipmentCount pieces of the suit group, each
/// enhanced to at least enhanceLevel, give the benefits. The steps of a group build on each other;
/// the highest step reached is the one in force.
/// </summary>
public class ConfigEquipmentSuitEnhanceInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "suit_group")]
    public int suitGroup;

    [Config(Name = "equipment_count")]
    public int equipmentCount;

    [Config(Name = "enhance_level")]
    public int enhanceLevel;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    public string LocName
    {
        get { return Utils.XLAT(locName); }
    }

    /// <summary>
    /// Whether the worn pieces of the group (their enhance levels) reach this step.
    /// </summary>
    public bool IsReached(List<int> wornEnhanceLevels)
    {
        int count = 0;
        for (int i = 0; i < wornEnhanceLevels.Count; i++)
        {
            if (wornEnhanceLevels[i] >= enhanceLevel)
                count++;
        }
        return count >= equipmentCount;
    }
}

/// <summary>
/// The set bonus steps of one bag's suits, see ConfigManager.GetEquipmentSuitEnhance.
/// </summary>
public class ConfigEquipmentSuitEnhance : ConfigTable<ConfigEquipmentSuitEnhanceInfo>
{
    private Dictionary<int, List<ConfigEquipmentSuitEnhanceInfo>> _byGroup = new Dictionary<int, List<ConfigEquipmentSuitEnhanceInfo>>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byGroup.Clear();
        List<ConfigEquipmentSuitEnhanceInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            List<ConfigEquipmentSuitEnhanceInfo> steps;
            if (!_byGroup.TryGetValue(rows[i].suitGroup, out steps))
            {
                steps = new List<ConfigEquipmentSuitEnhanceInfo>();
                _byGroup.Add(rows[i].suitGroup, steps);
            }
            steps.Add(rows[i]);
        }
        foreach (List<ConfigEquipmentSuitEnhanceInfo> steps in _byGroup.Values)
        {
            steps.Sort((a, b) => a.equipmentCount != b.equipmentCount ? a.equipmentCount.CompareTo(b.equipmentCount) : a.enhanceLevel.CompareTo(b.enhanceLevel));
        }
    }

    public ConfigEquipmentSuitEnhanceInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The steps of the group, from the smallest to the largest; empty for an unknown group.
    /// </summary>
    public List<ConfigEquipmentSuitEnhanceInfo> GetDataBySuitGroup(int suitGroup)
    {
        List<ConfigEquipmentSuitEnhanceInfo> steps;
        if (_byGroup.TryGetValue(suitGroup, out steps))
            return steps;
        return new List<ConfigEquipmentSuitEnhanceInfo>();
    }

    /// <summary>
    /// The highest step of the group the worn pieces reach; null when none is reached.
    /// </summary>
    public ConfigEquipmentSuitEnhanceInfo GetReachedStep(int suitGroup, List<int> wornEnhanceLevels)
    {
        ConfigEquipmentSuitEnhanceInfo reached = null;
        List<ConfigEquipmentSuitEnhanceInfo> steps = GetDataBySuitGroup(suitGroup);
        for (int i = 0; i < steps.Count; i++)
        {
            if (steps[i].IsReached(wornEnhanceLevels))
                reached = steps[i];
        }
        return reached;
    }
}
