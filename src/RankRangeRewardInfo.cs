/// <summary>
/// The reward of a band of ranks (a config row of a ranking's reward table): ranks rankMin to
/// rankMax get rewards.
/// </summary>
public class RankRangeRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "rank_min")]
    public int rankMin;

    [Config(Name = "rank_max")]
    public int rankMax;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;
}
