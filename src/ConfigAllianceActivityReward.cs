/*
 * A flat config table, one row for each round (ActivitySubID) and range of alliance levels. Each
 * row holds three score targets, and each target has five pairs of item id and count.
 * GetCurrentStepReward returns the first row of GetRows whose round matches and whose inclusive
 * level range contains the alliance level.
 */
using System.Collections.Generic;

/// <summary>
/// The step rewards of a round of the alliance event for the alliances of a level range: three
/// score targets, each with up to five reward items and their counts.
/// </summary>
public class AllianceActivityReward
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    /// <summary>
    /// The round that the row belongs to.
    /// </summary>
    [Config(Name = "activity_sub_id")]
    public long ActivitySubID;

    /// <summary>
    /// Both bounds are inclusive. A level is covered when MinLevel &lt;= level &lt;= MaxLevel.
    /// </summary>
    [Config(Name = "min_level")]
    public int MinLevel;

    [Config(Name = "max_level")]
    public int MaxLevel;

    /// <summary>
    /// The score of the first target. Its reward items are the _1_1 to _1_5 fields below.
    /// </summary>
    [Config(Name = "require_score_1_1")]
    public int RequireScore1_1;

    /// <summary>
    /// The field names go as target_slot: ItemRewardID1_2 is the second item of the first target,
    /// and ItemRewardValue1_2 is its count.
    /// </summary>
    [Config(Name = "item_reward_id_1_1")]
    public long ItemRewardID1_1;

    [Config(Name = "item_reward_value_1_1")]
    public long ItemRewardValue1_1;

    [Config(Name = "item_reward_id_1_2")]
    public long ItemRewardID1_2;

    [Config(Name = "item_reward_value_1_2")]
    public long ItemRewardValue1_2;

    [Config(Name = "item_reward_id_1_3")]
    public long ItemRewardID1_3;

    [Config(Name = "item_reward_value_1_3")]
    public long ItemRewardValue1_3;

    [Config(Name = "item_reward_id_1_4")]
    public long ItemRewardID1_4;

    [Config(Name = "item_reward_value_1_4")]
    public long ItemRewardValue1_4;

    [Config(Name = "item_reward_id_1_5")]
    public long ItemRewardID1_5;

    [Config(Name = "item_reward_value_1_5")]
    public long ItemRewardValue1_5;

    /// <summary>
    /// The score of the second target, with items _2_1 to _2_5.
    /// </summary>
    [Config(Name = "require_score_2_1")]
    public int RequireScore2_1;

    [Config(Name = "item_reward_id_2_1")]
    public long ItemRewardID2_1;

    [Config(Name = "item_reward_value_2_1")]
    public long ItemRewardValue2_1;

    [Config(Name = "item_reward_id_2_2")]
    public long ItemRewardID2_2;

    [Config(Name = "item_reward_value_2_2")]
    public long ItemRewardValue2_2;

    [Config(Name = "item_reward_id_2_3")]
    public long ItemRewardID2_3;

    [Config(Name = "item_reward_value_2_3")]
    public long ItemRewardValue2_3;

    [Config(Name = "item_reward_id_2_4")]
    public long ItemRewardID2_4;

    [Config(Name = "item_reward_value_2_4")]
    public long ItemRewardValue2_4;

    [Config(Name = "item_reward_id_2_5")]
    public long ItemRewardID2_5;

    [Config(Name = "item_reward_value_2_5")]
    public long ItemRewardValue2_5;

    /// <summary>
    /// The score of the third target, with items _3_1 to _3_5.
    /// </summary>
    [Config(Name = "require_score_3_1")]
    public int RequireScore3_1;

    [Config(Name = "item_reward_id_3_1")]
    public long ItemRewardID3_1;

    [Config(Name = "item_reward_value_3_1")]
    public long ItemRewardValue3_1;

    [Config(Name = "item_reward_id_3_2")]
    public long ItemRewardID3_2;

    [Config(Name = "item_reward_value_3_2")]
    public long ItemRewardValue3_2;

    [Config(Name = "item_reward_id_3_3")]
    public long ItemRewardID3_3;

    [Config(Name = "item_reward_value_3_3")]
    public long ItemRewardValue3_3;

    [Config(Name = "item_reward_id_3_4")]
    public long ItemRewardID3_4;

    [Config(Name = "item_reward_value_3_4")]
    public long ItemRewardValue3_4;

    [Config(Name = "item_reward_id_3_5")]
    public long ItemRewardID3_5;

    [Config(Name = "item_reward_value_3_5")]
    public long ItemRewardValue3_5;
}

public class ConfigAllianceActivityReward : ConfigTable<AllianceActivityReward>
{
    /// <summary>
    /// The step rewards of the round for an alliance level; null when no row covers it.
    /// </summary>
    public AllianceActivityReward GetCurrentStepReward(long activitySubId, int allianceLevel)
    {
        List<AllianceActivityReward> rows = GetRows();
        // For example, with rows for levels 1–5 and 6–10, level 5 takes the first row and level 6
        // the second. A level of 0 or 11 matches no row and gives null. Where ranges overlap, the
        // row that comes first in the list is the one returned.
        return rows.Find(x => x.ActivitySubID == activitySubId && x.MinLevel <= allianceLevel && allianceLevel <= x.MaxLevel);
    }
}
