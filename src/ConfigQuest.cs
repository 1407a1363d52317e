using System.Collections.Generic;

/// <summary>
/// An empire quest: its name key, the goal (Value of what Formula counts), where its go-to button
/// leads (LinkHudId, or Category "goto_facebook"), the group it belongs to (0: none) and its
/// rewards: hero experience, two items and the payouts.
/// </summary>
public class QuestInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name")]
    public string Loc_Name;

    [Config(Name = "category")]
    public string Category;

    [Config(Name = "formula")]
    public string Formula;

    [Config(Name = "value")]
    public long Value;

    // The lower the priority, the sooner the quest is recommended.
    [Config(Name = "priority")]
    public int Priority;

    [Config(Name = "link_hud_id")]
    public long LinkHudId;

    [Config(Name = "group_id")]
    public long groupId;

    [Config(Name = "hero_xp")]
    public int Hero_XP;

    [Config(Name = "reward_id_1")]
    public long Reward_ID_1;

    [Config(Name = "reward_value_1")]
    public int Reward_Value_1;

    [Config(Name = "reward_id_2")]
    public long Reward_ID_2;

    [Config(Name = "reward_value_2")]
    public int Reward_Value_2;

    [Config(Name = "food_payout")]
    public int Food_Payout;

    [Config(Name = "wood_payout")]
    public int Wood_Payout;

    [Config(Name = "ore_payout")]
    public int Ore_Payout;

    [Config(Name = "silver_payout")]
    public long Silver_Payout;

    [Config(Name = "gold_payout")]
    public long Gold_PayOut;

    [Config(Name = "alliance_xp")]
    public int Alliance_XP;

    [Config(Name = "alliance_fund")]
    public int Alliance_Fund;

    [Config(Name = "honor")]
    public int Honor;

    [Config(Name = "power")]
    public int power;
}

public class ConfigQuest : ConfigTable<QuestInfo>
{
    public QuestInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
