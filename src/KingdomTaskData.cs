using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The kingdom task's state: the kingdom's score (progress) and the phases whose reward the player
/// already claimed. A phase is completed once the score reaches its requirement.
/// </summary>
public class KingdomTaskData
{
    public long progress;

    private HashSet<int> _claimed = new HashSet<int>();

    public List<KingdomTaskRewardInfo> RewardInfoList
    {
        get { return ConfigManager.inst.DB_KingdomTaskReward.GetRewardList(); }
    }

    /// <summary>
    /// Takes the server's kingdom task info ("progress", "claimed": the claimed phase ids); keys
    /// missing from data leave their state as it was.
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "progress", ref progress);
        if (data.ContainsKey("claimed"))
        {
            _claimed.Clear();
            ArrayList claimed = data["claimed"] as ArrayList;
            if (claimed != null)
            {
                for (int i = 0; i < claimed.Count; i++)
                {
                    int id = 0;
                    if (DatabaseTools.UpdateData(claimed[i], ref id))
                        _claimed.Add(id);
                }
            }
        }
    }

    public void SetClaimed(int id)
    {
        _claimed.Add(id);
    }

    public bool CheckHasClaimed(int id)
    {
        return _claimed.Contains(id);
    }

    public bool CheckHasCompleted(int id)
    {
        KingdomTaskRewardInfo info = ConfigManager.inst.DB_KingdomTaskReward.Get(id);
        return info != null && progress >= info.kingdomScoreReq;
    }

    public bool CheckCanClaim(int id)
    {
        return CheckHasCompleted(id) && !CheckHasClaimed(id);
    }
}
