/// <summary>
/// A piece of hero equipment as a quest reward shows it: its icon file, name and description key.
/// </summary>
public class Hero_EquipmentData
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "asset_filename")]
    public string Asset_Filename;

    [Config(Name = "loc_name_id")]
    public string LOC_Name_ID;

    [Config(Name = "loc_description_id")]
    public string LOC_Description_ID;

    public string Name
    {
        get { return Utils.XLAT(LOC_Name_ID); }
    }
}

public class ConfigHero_Equipment : ConfigTable<Hero_EquipmentData>
{
    public Hero_EquipmentData GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
