/// <summary>
/// One battle of the Merlin trials: the trial group it belongs to (trial_id), the monster's icon
/// and the city prefab the battle is shown as on the trials map.
/// </summary>
public class MerlinTrialsMainInfo
{
    private const string ICON_PATH = "Texture/MerlinTrials/";
    private const string CITY_PATH = "Prefab/MerlinTrials/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "trial_id")]
    public int trialId;

    [Config(Name = "icon")]
    public string icon;

    [Config(Name = "city_image")]
    public string cityImage;

    public string IconPath
    {
        get { return ICON_PATH + icon; }
    }

    public string CityImagePath
    {
        get { return CITY_PATH + cityImage; }
    }
}

public class ConfigMerlinTrialsMain : ConfigTable<MerlinTrialsMainInfo>
{
    /// <summary>
    /// Null for an unknown battle.
    /// </summary>
    public MerlinTrialsMainInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
