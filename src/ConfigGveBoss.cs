/// <summary>
/// A boss that alliances rally against together (GVE): its level, name and picture.
/// </summary>
public class ConfigGveBossData
{
    private const string TEXTURE_PATH = "Texture/GveBoss/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "boss_level")]
    public int boss_level;

    [Config(Name = "image")]
    public string image;

    public string ImagePath
    {
        get { return TEXTURE_PATH + image; }
    }
}

public class ConfigGveBoss : ConfigTable<ConfigGveBossData>
{
    /// <summary>
    /// Null for an unknown boss.
    /// </summary>
    public ConfigGveBossData GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
