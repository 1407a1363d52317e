using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's vault (table "treasury"): the savings slot in use (0 when none) and when its
    /// term ends, in server seconds.
    /// </summary>
    public class TreasuryData : BaseData
    {
        public long uid;
        public long SlotId;
        public long EndTime;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "slot_id", ref SlotId);
            changed |= DatabaseTools.UpdateData(data, "end_time", ref EndTime);
            return changed;
        }
    }

    public class TreasuryDB : BaseDB<TreasuryData>
    {
        protected override string KeyName
        {
            get { return "uid"; }
        }

        /// <summary>The player's own vault; null before the server sent it.</summary>
        public TreasuryData GetTreasuryData()
        {
            return Get(PlayerData.inst.uid);
        }
    }
}
