using System.Collections.Generic;

/// <summary>
/// One phase of the kingdom task (a config row): the kingdom score that completes it, the items
/// (ids and amounts, in matching order) its reward gives and the kingdom buff it grants (0: none).
/// </summary>
public class KingdomTaskRewardInfo
{
    /// <summary>
    /// The row's internal id (set by the table; it is the id the claim request names).
    /// </summary>
    public int internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "kingdom_score_req")]
    public int kingdomScoreReq;

    [Config(Name = "reward_id")]
    public List<int> rewardIds;

    [Config(Name = "reward_value")]
    public List<int> rewardValues;

    [Config(Name = "kingdom_buff_id")]
    public int kingdomBuffID;

    public int[] rewardIDList = new int[0];
    public int[] rewardValueList = new int[0];
}

public class ConfigKingdomTaskReward : ConfigTable<KingdomTaskRewardInfo>
{
    private List<KingdomTaskRewardInfo> _rewardList = new List<KingdomTaskRewardInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        foreach (KeyValuePair<long, KingdomTaskRewardInfo> pair in m_DataByInternalID)
        {
            KingdomTaskRewardInfo info = pair.Value;
            info.internalId = (int)pair.Key;
            // An id without an amount gives one.
            int count = info.rewardIds != null ? info.rewardIds.Count : 0;
            info.rewardIDList = new int[count];
            info.rewardValueList = new int[count];
            for (int i = 0; i < count; i++)
            {
                info.rewardIDList[i] = info.rewardIds[i];
                info.rewardValueList[i] = info.rewardValues != null && i < info.rewardValues.Count ? info.rewardValues[i] : 1;
            }
        }
        _rewardList = GetRows();
        _rewardList.Sort((a, b) => a.kingdomScoreReq.CompareTo(b.kingdomScoreReq));
    }

    public KingdomTaskRewardInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The phases in the order they are reached (by kingdom score).
    /// </summary>
    public List<KingdomTaskRewardInfo> GetRewardList()
    {
        return _rewardList;
    }
}
