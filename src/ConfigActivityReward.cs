using System.Collections.Generic;

/// <summary>
/// The rewards of a round of a time-limit event for the players whose stronghold level is
/// MinLevel to MaxLevel: the items of each target score reached.
/// </summary>
public class ActivityRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "activity_sub_id")]
    public long ActivitySubID;

    [Config(Name = "min_level")]
    public int MinLevel;

    [Config(Name = "max_level")]
    public int MaxLevel;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}

public class ConfigActivityReward : ConfigTable<ActivityRewardInfo>
{
    /// <summary>
    /// The rewards of the round for a stronghold level; null when no row covers it.
    /// </summary>
    public ActivityRewardInfo GetCurrentStepReward(long activitySubId, int strongholdLevel)
    {
        List<ActivityRewardInfo> rows = GetRows();
        return rows.Find(x => x.ActivitySubID == activitySubId && x.MinLevel <= strongholdLevel && strongholdLevel <= x.MaxLevel);
    }
}
