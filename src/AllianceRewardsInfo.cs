/*
 * Holds one reward tier loaded from config: a rank range, fund, honor, and up to three alliance
 * and three individual reward id/value slots, each field filled from the column named in its
 * Config attribute. The four Get…Id and Get…Count methods pick a slot by the strings "1", "2" or
 * "3". GetAllianceRewards and GetIndividualRewards gather all three slots of a kind through
 * AddReward into one id-to-amount map.
 */
using System.Collections.Generic;

public class AllianceRewardsInfo
{
    public long Internal_ID = 0;
	
    [Config(Name = "id")]
	public string id;
	
    [Config(Name = "rank_min")]
	public int rank_min;
	
	[Config(Name = "rank_max")]
	public int rank_max;
	
	[Config(Name = "fund")]
	public int fund;
	
	[Config(Name = "honor")]
	public int honor;
	
	[Config(Name = "alliance_reward_id_1")]
	public long allianc_reward_id_1;
	
    [Config(Name = "alliance_reward_value_1")]
	public int allianc_reward_value_1;
	
    [Config(Name = "alliance_reward_id_2")]
	public long allianc_reward_id_2;
	
    [Config(Name = "alliance_reward_value_2")]
	public int allianc_reward_value_2;
	
    [Config(Name = "alliance_reward_id_3")]
	
	public long allianc_reward_id_3;
	
    [Config(Name = "alliance_reward_value_3")]
	public int allianc_reward_value_3;
	
    [Config(Name = "individual_reward_id_1")]
	public long individual_reward_id_1;
	
    [Config(Name = "individual_reward_value_1")]
	public int individual_reward_value_1;
	
    [Config(Name = "individual_reward_id_2")]
	public long individual_reward_id_2;
	
    [Config(Name = "individual_reward_value_2")]
	public int individual_reward_value_2;
	
    [Config(Name = "individual_reward_id_3")]
	public long individual_reward_id_3;
	
    [Config(Name = "individual_reward_value_3")]
	public int individual_reward_value_3;
    
    [Config(Name = "AllianceRewards", CustomParse = true, CustomType = typeof(Reward))]
	public Reward allianceRewards;
    
    [Config(Name = "IndividualRewards", CustomParse = true, CustomType = typeof(Reward))]
	public Reward individualRewards;
	
	/// <summary>
	/// Maps a slot string to its alliance reward id; for example "2" returns allianc_reward_id_2.
	/// Any other string, such as "0", "4" or null, matches no case and returns 0, the same value an
	/// empty slot holds.
	/// </summary>
	public long GetAllianceRewardId(string index)
	{
		long id = 0;
		switch(index)
		{
		case "1":
			id = allianc_reward_id_1;
			break;
		case "2":
			id = allianc_reward_id_2;
			break;
		case "3":
			id = allianc_reward_id_3;
			break;
		}
		return id;
	}
	
	/// <summary>
	/// Same slot rule as GetAllianceRewardId, but returns the amount; an unknown slot string gives
	/// 0.
	/// </summary>
	public int GetAllianceRewardCount(string index)
	{
		int count = 0;
		switch(index)
		{
		case "1":
			count = allianc_reward_value_1;
			break;
		case "2":
			count = allianc_reward_value_2;
			break;
		case "3":
			count = allianc_reward_value_3;
			break;
		}
		return count;
	}
	
	/// <summary>
	/// Individual counterpart of GetAllianceRewardId; unknown slot strings return 0.
	/// </summary>
	public long GetIndividualRewardId(string index)
	{
		long id = 0;
		switch(index)
		{
		case "1":
			id = individual_reward_id_1;
			break;
		case "2":
			id = individual_reward_id_2;
			break;
		case "3":
			id = individual_reward_id_3;
			break;
		}
		return id;
	}
	
	/// <summary>
	/// Individual counterpart of GetAllianceRewardCount; unknown slot strings return 0.
	/// </summary>
	public int GetIndividualRewardCount(string index)
	{
		int count = 0;
		switch(index)
		{
		case "1":
			count = individual_reward_value_1;
			break;
		case "2":
			count = individual_reward_value_2;
			break;
		case "3":
			count = individual_reward_value_3;
			break;
		}
		return count;
	}
	
	/// <summary>
	/// Keys are reward ids, so two slots sharing an id (for example two empty slots with id 0) have
	/// their values added together under one key.
	/// </summary>
	public Dictionary<long, int> GetAllianceRewards()
	{
		Dictionary<long, int> data = new Dictionary<long, int>();
		AddReward(data, allianc_reward_id_1, allianc_reward_value_1);
		AddReward(data, allianc_reward_id_2, allianc_reward_value_2);
		AddReward(data, allianc_reward_id_3, allianc_reward_value_3);
		return data;
	}

    /// <summary>
    /// Same duplicate-key rule as GetAllianceRewards: repeated individual reward ids are merged.
    /// </summary>
    public Dictionary<long, int> GetIndividualRewards()
    {
        Dictionary<long, int> data = new Dictionary<long, int>();
        AddReward(data, individual_reward_id_1, individual_reward_value_1);
        AddReward(data, individual_reward_id_2, individual_reward_value_2);
        AddReward(data, individual_reward_id_3, individual_reward_value_3);
        return data;
    }

    /// <summary>
    /// TryGetValue leaves current at 0 when the id is absent, so the first slot stores its own
    /// value and later slots with the same id add to it. For example, ids 5, 5, 0 with values 10,
    /// 20, 0 give {5: 30, 0: 0}.
    /// </summary>
    private static void AddReward(Dictionary<long, int> data, long id, int value)
    {
        int current;
        data.TryGetValue(id, out current);
        data[id] = current + value;
    }
}
