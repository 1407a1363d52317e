using System.Collections.Generic;

/// <summary>
/// What a fallen knight event reward gives: the alliance fund and honor and up to six item rewards
/// (item id and count, as text).
/// </summary>
public class FallenKnightRewards
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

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

/// <summary>
/// A rank reward of the fallen knight event: Type 0 is for a player's rank, 1 for an alliance's;
/// ranks MinRank to MaxRank get the alliance fund and honor and up to six item rewards (item id
/// and count, as text).
/// </summary>
public class FallenKnightRankRewardInfo : FallenKnightRewards
{
    [Config(Name = "type")]
    public int Type;

    [Config(Name = "min_rank")]
    public int MinRank;

    [Config(Name = "max_rank")]
    public int MaxRank;
}

public class ConfigFallenKnightRankReward : ConfigTable<FallenKnightRankRewardInfo>
{
    public List<FallenKnightRankRewardInfo> GetRankRewardList()
    {
        return GetRows();
    }
}
