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

    [Config(Name = "quality")]
    public int Quality;

    [Config(Name = "image")]
    public string Image;

    [Config(Name = "priority")]
    public int Priority;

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
}
