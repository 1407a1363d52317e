using System.Collections.Generic;

/// <summary>
/// An equipment piece: the localization key of its name, the slot it goes in (type), its quality,
/// the hero level it needs (heroLevelMin), the dragon tendency it suits and the set it belongs to
/// (suitGroup, 0 for none).
/// </summary>
public class ConfigEquipmentMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name")]
    public string locName;

    // The item that is this piece of equipment.
    [Config(Name = "item_id")]
    public long itemID;

    [Config(Name = "type")]
    public HeroItemType type;

    [Config(Name = "quality")]
    public int quality;

    [Config(Name = "hero_level_min")]
    public int heroLevelMin;

    [Config(Name = "tendency")]
    public int tendency;

    [Config(Name = "suit_group")]
    public int suitGroup;

    // The gem sockets of the piece, one entry per socket: the kind of gem it takes.
    [Config(Name = "gem_slots")]
    public List<GemConstant.GemType> gemSlots = new List<GemConstant.GemType>();

    public string LocName
    {
        get { return Utils.XLAT(locName); }
    }

    /// <summary>
    /// The picture of the equipment's item.
    /// </summary>
    public string ImagePath
    {
        get { return ConfigManager.inst.DB_Items.GetItem(itemID).ImagePath; }
    }

    /// <summary>
    /// The frame of the equipment's quality.
    /// </summary>
    public string QualityImagePath
    {
        get { return "Texture/Equipment/frame_equipment_" + quality; }
    }

    /// <summary>
    /// The picture of an empty slot of this kind: Texture/Equipment/category_weapon, and for the
    /// dragon knight's bag Texture/Equipment/category_dk_weapon.
    /// </summary>
    public static string GetCategoryPath(HeroItemType type, BagType bagType)
    {
        string prefix = bagType == BagType.DragonKnight ? "category_dk_" : "category_";
        return "Texture/Equipment/" + prefix + type.ToString().ToLowerInvariant();
    }
}

/// <summary>
/// The equipment of one bag (the hero's or the dragon knight's), see ConfigManager.GetEquipmentMain.
/// </summary>
public class ConfigEquipmentMain : ConfigTable<ConfigEquipmentMainInfo>
{
    public ConfigEquipmentMainInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
