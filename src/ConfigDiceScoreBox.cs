using System.Collections.Generic;

/// <summary>
/// A score box of the dice event, opened at a score.
/// </summary>
public class DiceScoreBoxInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "score")]
    public long score;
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
