using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A reward column of a config row: an object of item internal id to amount,
/// { "20001": 5, "20002": 1 }.
/// </summary>
public class Reward : ICustomParse
{
    public class RewardsValuePair
    {
        public long internalID;
        public int value;

        public RewardsValuePair(long internalID, int value)
        {
            this.internalID = internalID;
            this.value = value;
        }
    }

    public Dictionary<string, int> rewards = new Dictionary<string, int>();

    public void Parse(object conent)
    {
        rewards = (Dictionary<string, int>)ConfigParse.ConvertValue(conent, typeof(Dictionary<string, int>));
    }

    /// <summary>
    /// The first reward (item id and count), or null when there is none.
    /// </summary>
    public RewardsValuePair GetRewardsFirst()
    {
        List<RewardsValuePair> list = GetRewards();
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// A new list on each call; keys that are not numbers give item id 0.
    /// </summary>
    public List<RewardsValuePair> GetRewards()
    {
        List<RewardsValuePair> list = new List<RewardsValuePair>();
        foreach (KeyValuePair<string, int> pair in rewards)
        {
            long internalID = 0;
            DB.DatabaseTools.UpdateData(pair.Key, ref internalID);
            list.Add(new RewardsValuePair(internalID, pair.Value));
        }
        return list;
    }
}
