/*
 * Wraps one reward entry read from a hashtable by the keys item_id, amount, type and multiple. A
 * null hashtable leaves every field at zero. A type of exactly 1 is reported as a score reward by
 * IsRewardScore.
 */
using System.Collections;
using DB;

public partial class DiceData
{
    public class RewardData
    {
        private long _itemId = 0;
        private long _amount = 0;
        private long _multiple = 0;
        private long _type = 0;
        public RewardData(Hashtable data)
        {
            if (data != null)
            {
                DatabaseTools.UpdateData(data, "item_id", ref _itemId);
                DatabaseTools.UpdateData(data, "amount", ref _amount);
                DatabaseTools.UpdateData(data, "type", ref _type);
                DatabaseTools.UpdateData(data, "multiple", ref _multiple);
            }
        }

        public long ItemId { get { return _itemId; } }
        public long Amount { get { return _amount; } }
        public long Multiple { get { return _multiple; } }
        public bool IsRewardScore { get { return _type == 1; } }
    }
}
