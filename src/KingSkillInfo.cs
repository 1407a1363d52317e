/// <summary>
/// A skill the king casts from the hall of kings (a config row): its type (what casting does:
/// "find_target", "force_teleport", "get_gold"...), name and description keys, icon, the kingdom
/// coins one cast costs, its cool-down in seconds, how many casts a reign allows and its strength
/// (SkillParam1, less SkillParam2 for every cast made so far).
/// </summary>
public class KingSkillInfo
{
    private const string IMAGE_PATH = "Texture/HallOfKing/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "skill_type")]
    public string SkillType;

    [Config(Name = "loc_name_id")]
    public string Loc_Name_Id;

    [Config(Name = "loc_description_id")]
    public string Loc_Desc;

    [Config(Name = "image")]
    public string Image;

    [Config(Name = "cost")]
    public int Cost;

    [Config(Name = "cd")]
    public long CD;

    [Config(Name = "max_use")]
    public int MaxUse;

    [Config(Name = "skill_param_1")]
    public float SkillParam1;

    [Config(Name = "skill_param_2")]
    public float SkillParam2;

    public string Loc_Name
    {
        get { return Utils.XLAT(Loc_Name_Id); }
    }

    public string ImagePath
    {
        get { return IMAGE_PATH + Image; }
    }
}
