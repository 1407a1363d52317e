using System.Collections.Generic;

/// <summary>
/// The celebration steps of an alliance servant ("celebration_default" for alliances without
/// one): per step index, the alliance score that unlocks it (StepScoreDict), the score a member
/// needs to claim it (IndividualStepScoreDict) and its reward (StepRewardDict, an internal id of
/// the celebration reward table).
/// </summary>
public class ValhallaAllianceCelebrationMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "step_score")]
    public Dictionary<int, int> StepScoreDict = new Dictionary<int, int>();

    [Config(Name = "individual_step_score")]
    public Dictionary<int, int> IndividualStepScoreDict = new Dictionary<int, int>();

    [Config(Name = "step_reward")]
    public Dictionary<int, long> StepRewardDict = new Dictionary<int, long>();

    [Config(Name = "loc_name_id")]
    public string Loc_Name_Id;

    [Config(Name = "image")]
    public string Image;

    // The rewards the hero shows in the celebration dialog: item internal id to amount.
    [Config(Name = "display_reward", CustomParse = true, CustomType = typeof(Reward))]
    public Reward DisplayReward;

    public string LocName
    {
        get { return Utils.XLAT(Loc_Name_Id); }
    }

    public string ImagePath
    {
        get { return "Texture/Valhalla/" + Image; }
    }

    public List<CelebrationDisplayReward> DisplayRewardList
    {
        get
        {
            List<CelebrationDisplayReward> list = new List<CelebrationDisplayReward>();
            if (DisplayReward != null)
            {
                foreach (Reward.RewardsValuePair pair in DisplayReward.GetRewards())
                    list.Add(new CelebrationDisplayReward(pair.internalID, pair.value));
            }
            return list;
        }
    }
}

/// <summary>
/// A celebration step reward.
/// </summary>
public class ValhallaAllianceCelebrationRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "alliance_prestige")]
    public long alliancePrestige;

    [Config(Name = "alliance_sacrifice_crystal")]
    public long allianceSacrificeCrystal;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;
}

public class ConfigAllianceCelebrationMain : ConfigTable<ValhallaAllianceCelebrationMainInfo>
{
    public ValhallaAllianceCelebrationMainInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public ValhallaAllianceCelebrationMainInfo Get(string id)
    {
        return GetByID(id);
    }
}

public class ConfigAllianceCelebrationReward : ConfigTable<ValhallaAllianceCelebrationRewardInfo>
{
    public ValhallaAllianceCelebrationRewardInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
