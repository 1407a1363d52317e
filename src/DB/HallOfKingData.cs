using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A kingdom's hall of kings (table "hall_of_king"): the kingdom coins the king spends on
    /// skills, and per king skill (internal id) how many times it was cast this reign and when its
    /// cool-down ends (server seconds).
    /// </summary>
    public class HallOfKingData : BaseData
    {
        public long worldId;
        public long KingdomCoin;
        private Dictionary<int, long> _skillUsedTimes = new Dictionary<int, long>();
        private Dictionary<int, long> _skillCdEndTimes = new Dictionary<int, long>();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "world_id", ref worldId);
            changed |= DatabaseTools.UpdateData(data, "kingdom_coin", ref KingdomCoin);
            changed |= DatabaseTools.UpdateData(data["skill_used_times"], _skillUsedTimes);
            changed |= DatabaseTools.UpdateData(data["skill_cd_end_time"], _skillCdEndTimes);
            return changed;
        }

        public int GetSkillUsedTimes(long skillId)
        {
            long times;
            _skillUsedTimes.TryGetValue((int)skillId, out times);
            return (int)times;
        }

        /// <summary>
        /// Seconds until the skill can be cast again; 0 when it is ready.
        /// </summary>
        public long GetLeftSkillCdTime(long skillId)
        {
            long endTime;
            if (!_skillCdEndTimes.TryGetValue((int)skillId, out endTime))
                return 0;
            long left = endTime - NetServerTime.inst.ServerTimestamp;
            return left > 0 ? left : 0;
        }
    }

    /// <summary>
    /// The halls of kings of the kingdoms met, keyed by kingdom (world id).
    /// </summary>
    public class HallOfKingDB : BaseDB<HallOfKingData>
    {
        protected override string KeyName
        {
            get { return "world_id"; }
        }
    }
}
