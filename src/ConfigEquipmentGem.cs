using System.Collections.Generic;

/// <summary>
/// One level of a gem: the item that is the gem, the slot type it goes into, its kind, the
/// benefits it gives, the experience it gives when fed to another gem (expContain) and the
/// experience it needs to reach the next level. handbookId is its handbook row, 0 for none.
/// </summary>
public class ConfigEquipmentGemInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long itemID;

    [Config(Name = "slot_type")]
    public GemConstant.SlotType slotType;

    [Config(Name = "gem_type")]
    public GemConstant.GemType gemType;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    [Config(Name = "exp_contain")]
    public long expContain;

    [Config(Name = "exp_req_to_next")]
    public long expReqToNext;

    [Config(Name = "handbook_id")]
    public long handbookId;

    public string ID
    {
        get { return id; }
    }

    /// <summary>
    /// The picture of the gem's item.
    /// </summary>
    public string IconPath
    {
        get { return ConfigManager.inst.DB_Items.GetItem(itemID).ImagePath; }
    }
}

public class ConfigEquipmentGem : ConfigTable<ConfigEquipmentGemInfo>
{
    // The lookups give null when there is no such gem.

    public ConfigEquipmentGemInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public ConfigEquipmentGemInfo GetDataByItemId(long itemId)
    {
        List<ConfigEquipmentGemInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].itemID == itemId)
                return rows[i];
        }
        return null;
    }

    /// <summary>
    /// The gems of one slot type, in internal id order.
    /// </summary>
    public List<ConfigEquipmentGemInfo> GetDatasBySlotType(GemConstant.SlotType slotType)
    {
        List<ConfigEquipmentGemInfo> rows = GetRows();
        List<ConfigEquipmentGemInfo> list = new List<ConfigEquipmentGemInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].slotType == slotType)
                list.Add(rows[i]);
        }
        return list;
    }
}
