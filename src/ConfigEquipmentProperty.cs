using System.Collections.Generic;

/// <summary>
/// What a piece of equipment gives at one enhance level: its benefits, and the steel that forging
/// it costs (the row of enhance level 0).
/// </summary>
public class ConfigEquipmentPropertyInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "equipment_id")]
    public long equipID;

    [Config(Name = "enhance_level")]
    public int enhanceLevel;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    [Config(Name = "steel_value")]
    public float steelValue;
}

/// <summary>
/// The equipment properties of one bag, see ConfigManager.GetEquipmentProperty.
/// </summary>
public class ConfigEquipmentProperty : ConfigTable<ConfigEquipmentPropertyInfo>
{
    private Dictionary<long, Dictionary<int, ConfigEquipmentPropertyInfo>> _byEquipment = new Dictionary<long, Dictionary<int, ConfigEquipmentPropertyInfo>>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byEquipment.Clear();
        List<ConfigEquipmentPropertyInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            Dictionary<int, ConfigEquipmentPropertyInfo> levels;
            if (!_byEquipment.TryGetValue(rows[i].equipID, out levels))
            {
                levels = new Dictionary<int, ConfigEquipmentPropertyInfo>();
                _byEquipment.Add(rows[i].equipID, levels);
            }
            levels[rows[i].enhanceLevel] = rows[i];
        }
    }

    /// <summary>
    /// Null when the equipment has no row for that enhance level.
    /// </summary>
    public ConfigEquipmentPropertyInfo GetDataByEquipIDAndEnhanceLevel(long equipID, int enhanceLevel)
    {
        Dictionary<int, ConfigEquipmentPropertyInfo> levels;
        ConfigEquipmentPropertyInfo info = null;
        if (_byEquipment.TryGetValue(equipID, out levels))
            levels.TryGetValue(enhanceLevel, out info);
        return info;
    }
}
