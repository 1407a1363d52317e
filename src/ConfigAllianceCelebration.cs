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
}

/// <summary>
/// A celebration step reward.
/// </summary>
public class ValhallaAllianceCelebrationRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;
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
