using System.Collections.Generic;

/// <summary>
/// A scroll (blueprint): the item that is the scroll, the equipment it forges (equipmenID), the
/// materials forging takes, its quality and the wood it sells for.
/// </summary>
public class ConfigEquipmentScrollInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long itemID;

    [Config(Name = "equipment_id")]
    public long equipmenID;

    [Config(Name = "quality")]
    public int quality;

    [Config(Name = "materials", CustomParse = true, CustomType = typeof(Materials))]
    public Materials Materials = new Materials();

    [Config(Name = "sell_wood")]
    public long sellWood;

    public string QualityImagePath
    {
        get { return "Texture/Equipment/frame_equipment_" + quality; }
    }

    /// <summary>
    /// The picture of the equipment the scroll forges, from the equipment table of the bag.
    /// </summary>
    public string ImagePath(BagType bagType)
    {
        return ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmenID).ImagePath;
    }
}

/// <summary>
/// The scrolls of one bag (the hero's or the dragon knight's), see ConfigManager.GetEquipmentScroll.
/// </summary>
public class ConfigEquipmentScroll : ConfigTable<ConfigEquipmentScrollInfo>
{
    // The lookups give null when there is no such scroll.

    public ConfigEquipmentScrollInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public ConfigEquipmentScrollInfo GetDataByItemID(long itemId)
    {
        List<ConfigEquipmentScrollInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].itemID == itemId)
                return rows[i];
        }
        return null;
    }

    /// <summary>
    /// True when some scroll takes the item as a forging material.
    /// </summary>
    public bool IsMaterial(long itemId)
    {
        List<ConfigEquipmentScrollInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            List<Materials.MaterialElement> materials = rows[i].Materials.GetMaterials();
            for (int j = 0; j < materials.Count; j++)
            {
                if (materials[j].internalID == itemId)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The scrolls that forge equipment of one type (by the bag's equipment table), in internal id
    /// order.
    /// </summary>
    public List<ConfigEquipmentScrollInfo> GetScrollListByEquipmentType(HeroItemType type, BagType bagType)
    {
        ConfigEquipmentMain main = ConfigManager.inst.GetEquipmentMain(bagType);
        List<ConfigEquipmentScrollInfo> rows = GetRows();
        List<ConfigEquipmentScrollInfo> list = new List<ConfigEquipmentScrollInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            ConfigEquipmentMainInfo equipment = main.GetData(rows[i].equipmenID);
            if (equipment != null && equipment.type == type)
                list.Add(rows[i]);
        }
        return list;
    }
}
