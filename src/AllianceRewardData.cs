/*
 * Plain data classes for alliance event rewards: the reward summary with member scores and
 * leavers, each reward entry, and the per-member row that AllianceMemberItemRender shows and greys
 * out by its three flags.
 */
using System.Collections.Generic;

public class AllianceRewardStruct
{
	public int item_id;
	public int index;
	public long uid;
}

public class AllianceRewardData
{
	public Dictionary<string, string> member_scores;
	public string rank;
	public List<AllianceRewardStruct> reward_list;
	public List<string> leave_users;
}

public class AllianceMemberItemData
{
	public long uid;
	public long title;
	public string name;
	public long score;
	
	public bool hasBeenDistributed;
	public bool hasLeftAlliace;
	public bool hasNotContributed;
}
