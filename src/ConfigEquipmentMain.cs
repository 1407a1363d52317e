/// <summary>
/// An equipment piece: the localization key of its name.
/// </summary>
public class ConfigEquipmentMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name")]
    public string locName;

    public string LocName
    {
        get { return Utils.XLAT(locName); }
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
