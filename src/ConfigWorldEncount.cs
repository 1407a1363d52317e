/// <summary>
/// A world map monster: its level, name and portrait image. Battle reports look a monster up by
/// its internal id, which they carry as the defender's uid.
/// </summary>
public class WorldEncounterData
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "image")]
    public string image;

    public string Name
    {
        get { return Utils.XLAT(locName); }
    }

    public string MonsterImage
    {
        get { return "Texture/Monster/" + image; }
    }
}

public class ConfigWorldEncount : ConfigTable<WorldEncounterData>
{
    public WorldEncounterData GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
