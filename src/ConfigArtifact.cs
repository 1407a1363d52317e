using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// An artifact: its name, picture (icon), the benefits it gives and its descriptions. A
/// time-limited artifact (limit_time, in seconds, above 0) lasts ArtifactLimitTime after it is
/// bought. activeEffect names a special effect ("magic_source_stone": peace shields, at most
/// activeEffectValue2 times), with its strength in activeEffectValue.
/// </summary>
public class ArtifactInfo
{
    private const string TEXTURE_PATH = "Texture/Artifact/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "gain_method_description")]
    public string gainMethodDescription;

    [Config(Name = "icon")]
    public string icon;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    [Config(Name = "active_effect")]
    public string activeEffect;

    [Config(Name = "active_effect_value")]
    public double activeEffectValue;

    [Config(Name = "active_effect_value_2")]
    public double activeEffectValue2;

    // The localization key of what the special effect acts on, put into its description.
    [Config(Name = "delete_type_param")]
    public string deleteTypeParam;

    [Config(Name = "limit_time")]
    public long ArtifactLimitTime;

    public string Name
    {
        get { return Utils.XLAT(locName); }
    }

    /// <summary>
    /// The localized description, empty when the artifact has none.
    /// </summary>
    public string Description
    {
        get { return string.IsNullOrEmpty(description) ? string.Empty : Utils.XLAT(description); }
    }

    public string GainMethodDescription
    {
        get { return Utils.XLAT(gainMethodDescription); }
    }

    public string ImagePath
    {
        get { return TEXTURE_PATH + icon; }
    }

    public bool IsTimeLimitArtifact
    {
        get { return ArtifactLimitTime > 0; }
    }

    public string NormalArtifactFramePath
    {
        get { return TEXTURE_PATH + "artifact_frame_normal"; }
    }

    /// <summary>
    /// The file name of a time-limited artifact's frame (the name its texture carries).
    /// </summary>
    public string TimeLimitedArtifactFrameIcon
    {
        get { return "artifact_frame_time_limited"; }
    }

    public string TimeLimitedArtifactFramePath
    {
        get { return TEXTURE_PATH + TimeLimitedArtifactFrameIcon; }
    }

    /// <summary>
    /// The description of a special effect: {0} is what it acts on, {1} its strength.
    /// </summary>
    public string GetSpecialDescription(string deleteType, double value)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("0", Utils.XLAT(deleteType));
        param.Add("1", value.ToString());
        return ScriptLocalization.GetWithPara(description, param);
    }
}

public class ConfigArtifact : ConfigTable<ArtifactInfo>
{
    /// <summary>
    /// Null for an unknown artifact.
    /// </summary>
    public ArtifactInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
