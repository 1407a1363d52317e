using System.Collections.Generic;

/// <summary>
/// A personal score reward of the alliance war: the score a player must pass (ScoreReq) and the
/// items it gives.
/// </summary>
public class AllianceWarScoreRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "score_req")]
    public long ScoreReq;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}

public class ConfigAllianceWarScoreReward : ConfigTable<AllianceWarScoreRewardInfo>
{
    /// <summary>
    /// Every reward, in internal id order.
    /// </summary>
    public List<AllianceWarScoreRewardInfo> RewardInfoList
    {
        get { return GetRows(); }
    }
}
