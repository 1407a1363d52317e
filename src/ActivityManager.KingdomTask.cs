using System;
using System.Collections;

/// <summary>
/// The kingdom task: its state and the claiming of its phase rewards. The server actions are named
/// like the other activity actions ("activity:...").
/// </summary>
public partial class ActivityManager
{
	public KingdomTaskData kingdomTask = new KingdomTaskData();

	/// <summary>
	/// Raised when a phase reward was claimed.
	/// </summary>
	public event Action OnKingdomTaskClaimReward;

	/// <summary>
	/// Asks the server for the kingdom task's state and keeps it in kingdomTask.
	/// </summary>
	public void LoadKingdomTaskData()
	{
		RequestManager.inst.SendRequest("activity:getKingdomTaskInfo", null, delegate (bool ret, object data)
		{
			if (ret)
				kingdomTask.Decode(data as Hashtable);
		}, false);
	}

	/// <summary>
	/// Claims the reward of phase id; on success the phase is marked claimed, the reply's state is
	/// taken and the listeners are told.
	/// </summary>
	public void RequestClaimKingdomTaskReward(long uid, int id)
	{
		Hashtable postData = new Hashtable();
		postData.Add("uid", uid);
		postData.Add("reward_id", id);
		RequestManager.inst.SendRequest("activity:claimKingdomTaskReward", postData, delegate (bool ret, object data)
		{
			if (ret)
			{
				kingdomTask.SetClaimed(id);
				kingdomTask.Decode(data as Hashtable);
				if (OnKingdomTaskClaimReward != null)
					OnKingdomTaskClaimReward();
			}
		}, true);
	}
}
