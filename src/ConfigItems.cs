using System.Collections.Generic;

/// <summary>
/// One item definition: the localization keys of its name and description, its quality, icon and
/// display priority.
/// </summary>
public class ItemStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name_id")]
    public string Loc_Name_Id;

    [Config(Name = "loc_description_id")]
    public string Loc_Description_Id;

    // What the item does (ItemBag.ItemType, named in the table).
    [Config(Name = "type")]
    public ItemBag.ItemType Type;

    [Config(Name = "quality")]
    public int Quality;

    [Config(Name = "image")]
    public string Image;

    [Config(Name = "priority")]
    public int Priority;

    // What using one item gives: seconds of a speed-up, an amount of resources...
    [Config(Name = "value")]
    public float Value;

    // A row id of the table the item refers to (the world boss a summon item calls...).
    [Config(Name = "param_1")]
    public long Param1;

    [Config(Name = "require_lev")]
    public int RequireLev;

    [Config(Name = "can_use")]
    public bool CanUse;

    // Most items used in one go.
    [Config(Name = "use_max_count")]
    public int UseMaxCount;

    // Items of one cool-down group share their cool-down; empty for none.
    [Config(Name = "cd_group")]
    public string CDGroup;

    // Room one item takes in the dragon knight's dungeon bag.
    [Config(Name = "dungeon_weight")]
    public int DungeonWeight;

    public string ID
    {
        get { return id; }
    }

    public string LocName
    {
        get { return Utils.XLAT(Loc_Name_Id); }
    }

    public string LocDescription
    {
        get { return Utils.XLAT(Loc_Description_Id); }
    }

    public string ImagePath
    {
        get { return "Texture/ItemIcons/" + Image; }
    }
}

public class ConfigItems : ConfigTable<ItemStaticInfo>
{
    public ItemStaticInfo GetItem(string id)
    {
        return GetByID(id);
    }

    public ItemStaticInfo GetItem(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The items of one type, in internal id order.
    /// </summary>
    public List<ItemStaticInfo> GetItemListByType(ItemBag.ItemType type)
    {
        List<ItemStaticInfo> rows = GetRows();
        List<ItemStaticInfo> list = new List<ItemStaticInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].Type == type)
                list.Add(rows[i]);
        }
        return list;
    }
}
