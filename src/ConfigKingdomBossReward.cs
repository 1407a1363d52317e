using System.Collections.Generic;

/// <summary>
/// The rewards of the kingdom boss's damage ranking, one row per band of ranks.
/// </summary>
public class ConfigKingdomBossReward : ConfigTable<RankRangeRewardInfo>
{
    /// <summary>
    /// Every band, in internal id order.
    /// </summary>
    public List<RankRangeRewardInfo> AllRankReward
    {
        get { return GetRows(); }
    }
}
