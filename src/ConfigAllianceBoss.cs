using System.Collections.Generic;

/// <summary>
/// An alliance boss: its stage and level, its troops (hit points), its picture and what killing
/// it gives the alliance (fund, honor and item rewards).
/// </summary>
public class AllianceBossInfo
{
    private const string TEXTURE_PATH = "Texture/AllianceBoss/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "stage")]
    public int stage;

    [Config(Name = "boss_level")]
    public int bossLevel;

    [Config(Name = "troop_count")]
    public long TroopCount;

    [Config(Name = "image")]
    public string image;

    // The frame picture of the boss's stage.
    [Config(Name = "stage_image")]
    public string stageImage;

    [Config(Name = "fund")]
    public long fund;

    [Config(Name = "honor")]
    public long honor;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards = new Reward();

    public string ImagePath
    {
        get { return TEXTURE_PATH + image; }
    }

    public string StageImagePath
    {
        get { return TEXTURE_PATH + stageImage; }
    }

    /// <summary>
    /// The item rewards of a kill, a new list on each call.
    /// </summary>
    public List<Reward.RewardsValuePair> AllRewards
    {
        get { return rewards.GetRewards(); }
    }
}

public class ConfigAllianceBoss : ConfigTable<AllianceBossInfo>
{
    /// <summary>
    /// Null for an unknown boss.
    /// </summary>
    public AllianceBossInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public List<AllianceBossInfo> GetAllianceBossInfoList()
    {
        return GetRows();
    }
}
