/*
 * One sub-reward record: an id plus a Reward read through custom parsing.
 */
using DB;

public class IAPDailyPackageSubRewardsInfo
{
	public long internalId;
	
	[Config(Name = "id")]
	public string id;

	[Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
	public Reward Rewards;
}
