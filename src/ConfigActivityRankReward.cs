using System.Collections.Generic;

/// <summary>
/// The rank rewards of a time-limit event: a row with ActivitySubID is for a round's (stage's)
/// ranking, one with ActivitySubID 0 for the overall ranking of event ActivityMainID. Ranks
/// MinRank to MaxRank get the items of Rewards.
/// </summary>
public class ActivityRankRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "activity_main_id")]
    public long ActivityMainID;

    [Config(Name = "activity_sub_id")]
    public long ActivitySubID;

    [Config(Name = "min_rank")]
    public int MinRank;

    [Config(Name = "max_rank")]
    public int MaxRank;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}

public class ConfigActivityRankReward : ConfigTable<ActivityRankRewardInfo>
{
    /// <summary>
    /// The rank rewards of a round, best ranks first.
    /// </summary>
    public List<ActivityRankRewardInfo> GetStageRankRewards(long activitySubId)
    {
        return Sorted(GetRows().FindAll(x => x.ActivitySubID == activitySubId));
    }

    /// <summary>
    /// The overall rank rewards of an event, best ranks first.
    /// </summary>
    public List<ActivityRankRewardInfo> GetTotalRankRewards(long activityMainId)
    {
        return Sorted(GetRows().FindAll(x => x.ActivitySubID == 0 && x.ActivityMainID == activityMainId));
    }

    private static List<ActivityRankRewardInfo> Sorted(List<ActivityRankRewardInfo> rows)
    {
        rows.Sort((a, b) => a.MinRank.CompareTo(b.MinRank));
        return rows;
    }
}
