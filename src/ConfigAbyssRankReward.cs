using System.Collections.Generic;

/// <summary>
/// The rewards of the barbarian camp's (abyss) score ranking, one row per band of ranks.
/// </summary>
public class ConfigAbyssRankReward : ConfigTable<RankRangeRewardInfo>
{
    /// <summary>
    /// Every band, in internal id order.
    /// </summary>
    public List<RankRangeRewardInfo> AllRankReward
    {
        get { return GetRows(); }
    }
}
