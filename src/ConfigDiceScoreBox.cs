using System.Collections.Generic;

/// <summary>
/// A score box of the dice event, the level-th, opened at a score.
/// </summary>
public class DiceScoreBoxInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "score")]
    public int score;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;

    /// <summary>
    /// The rewards the box offers (item id and count each), of which the player picks one.
    /// </summary>
    public List<Reward.RewardsValuePair> Rewards
    {
        get { return rewards.GetRewards(); }
    }
}

public class ConfigDiceScoreBox : ConfigTable<DiceScoreBoxInfo>
{
    private List<DiceScoreBoxInfo> _list = new List<DiceScoreBoxInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _list = GetRows();
    }

    /// <summary>
    /// The boxes in internal id order, which is the order of the server's box status list.
    /// </summary>
    public List<DiceScoreBoxInfo> DiceScoreBoxList
    {
        get { return _list; }
    }
}
