using System.Collections.Generic;

/// <summary>
/// The reward of one place (or range of places, e.g. "4-10") in the dungeon ranking.
/// </summary>
public class DungeonRankingRewardInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "ranking")]
	public string ranking;

	[Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
	public Reward Rewards = new Reward();
}

public class ConfigDungeonRankingReward : ConfigTable<DungeonRankingRewardInfo>
{
	/// <summary>
	/// Every ranking reward, in internal id order.
	/// </summary>
	public List<DungeonRankingRewardInfo> GetDungeonRankingRewardInfoList()
	{
		return GetRows();
	}
}
