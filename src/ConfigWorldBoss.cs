/// <summary>
/// A world boss kind: its name, level, picture and the stamina a rally on it costs.
/// </summary>
public class WorldBossStaticInfo
{
    private const string TEXTURE_PATH = "Texture/WorldBoss/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "level")]
    public int Level;

    [Config(Name = "image")]
    public string image;

    [Config(Name = "stamina_cost")]
    public int StaminaCost;

    // The monster model shown for the boss.
    [Config(Name = "type")]
    public string Type;

    public string LocalName
    {
        get { return Utils.XLAT(name); }
    }

    public string ImagePath
    {
        get { return TEXTURE_PATH + image; }
    }
}

public class ConfigWorldBoss : ConfigTable<WorldBossStaticInfo>
{
    /// <summary>
    /// Null for an unknown boss.
    /// </summary>
    public WorldBossStaticInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
