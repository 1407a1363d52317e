using System.Collections.Generic;

/// <summary>
/// The share of an alliance boss's kill rewards that a damage rank gets: fundRatio of the fund,
/// honorRatio of the honor and rewardRatioN of the N-th item reward.
/// </summary>
public class AllianceBossRankRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "rank")]
    public int rank;

    [Config(Name = "fund_ratio")]
    public float fundRatio;

    [Config(Name = "honor_ratio")]
    public float honorRatio;

    [Config(Name = "reward_ratio_1")]
    public float rewardRatio1;

    [Config(Name = "reward_ratio_2")]
    public float rewardRatio2;

    [Config(Name = "reward_ratio_3")]
    public float rewardRatio3;

    [Config(Name = "reward_ratio_4")]
    public float rewardRatio4;

    [Config(Name = "reward_ratio_5")]
    public float rewardRatio5;

    [Config(Name = "reward_ratio_6")]
    public float rewardRatio6;

    [Config(Name = "reward_ratio_7")]
    public float rewardRatio7;

    /// <summary>
    /// The item reward ratios by reward position: 0 is rewardRatio1, 6 is rewardRatio7.
    /// </summary>
    public Dictionary<int, float> GetRewardRatioDic()
    {
        Dictionary<int, float> ratios = new Dictionary<int, float>();
        ratios.Add(0, rewardRatio1);
        ratios.Add(1, rewardRatio2);
        ratios.Add(2, rewardRatio3);
        ratios.Add(3, rewardRatio4);
        ratios.Add(4, rewardRatio5);
        ratios.Add(5, rewardRatio6);
        ratios.Add(6, rewardRatio7);
        return ratios;
    }
}

public class ConfigAllianceBossRankReward : ConfigTable<AllianceBossRankRewardInfo>
{
    // The lookups give null when there is no such row.

    public AllianceBossRankRewardInfo Get(string id)
    {
        return GetByID(id);
    }

    public AllianceBossRankRewardInfo GetAllianceBossRewardByRank(int rank)
    {
        List<AllianceBossRankRewardInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].rank == rank)
                return rows[i];
        }
        return null;
    }

    /// <summary>
    /// All ranks, in internal id order.
    /// </summary>
    public List<AllianceBossRankRewardInfo> GetAllianceBossRankRewardInfoList()
    {
        return GetRows();
    }
}
