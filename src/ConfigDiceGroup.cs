/// <summary>
/// One dice event setup: the dice item it uses, what a roll of one or ten costs in dice, how
/// much gold buys how many dice, and its title and theme.
/// </summary>
public class DiceGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "props_id")]
    public long propsId;

    [Config(Name = "play_one_cost")]
    public int PlayOneCost;

    [Config(Name = "play_ten_cost")]
    public int PlayTenCost;

    [Config(Name = "get_props_need_gold")]
    public int getPropsNeedGold;

    [Config(Name = "get_props_count")]
    public int getPropsCount;

    [Config(Name = "theme_id")]
    public int themeId;

    [Config(Name = "title")]
    public string title;

    public string Title
    {
        get { return Utils.XLAT(title); }
    }
}

public class ConfigDiceGroup : ConfigTable<DiceGroupInfo>
{
    public DiceGroupInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
