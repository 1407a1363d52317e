using System.Collections.Generic;

/// <summary>
/// A points threshold of the fallen knight event: reaching IndividualReqScore alone and
/// AllianceReqScore as an alliance gives the alliance fund and honor and up to six item rewards
/// (item id and count, as text).
/// </summary>
public class FallenKnightScoreReqInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "individual_req_score")]
    public long IndividualReqScore;

    [Config(Name = "alliance_req_score")]
    public long AllianceReqScore;

    [Config(Name = "reward_fund")]
    public long RewardFund;

    [Config(Name = "reward_honor")]
    public long RewardHonor;

    [Config(Name = "rank_reward_1")]
    public string RankReward_1;

    [Config(Name = "rank_reward_value_1")]
    public string RankRewardValue_1;

    [Config(Name = "rank_reward_2")]
    public string RankReward_2;

    [Config(Name = "rank_reward_value_2")]
    public string RankRewardValue_2;

    [Config(Name = "rank_reward_3")]
    public string RankReward_3;

    [Config(Name = "rank_reward_value_3")]
    public string RankRewardValue_3;

    [Config(Name = "rank_reward_4")]
    public string RankReward_4;

    [Config(Name = "rank_reward_value_4")]
    public string RankRewardValue_4;

    [Config(Name = "rank_reward_5")]
    public string RankReward_5;

    [Config(Name = "rank_reward_value_5")]
    public string RankRewardValue_5;

    [Config(Name = "rank_reward_6")]
    public string RankReward_6;

    [Config(Name = "rank_reward_value_6")]
    public string RankRewardValue_6;
}

public class ConfigFallenKnightScoreReq : ConfigTable<FallenKnightScoreReqInfo>
{
    public List<FallenKnightScoreReqInfo> GetScoreReqList()
    {
        return GetRows();
    }

    /// <summary>
    /// The number of a threshold: its place in the table, counted from 1; 0 for a row not in it.
    /// </summary>
    public int GetScoreInfoId(FallenKnightScoreReqInfo info)
    {
        return GetRows().IndexOf(info) + 1;
    }
}
