using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// The boss an alliance has summoned at its portal (table "alliance_boss", one row per
    /// alliance): which boss, the troops it has left and when it was summoned.
    /// </summary>
    public class AllianceBossData : BaseData
    {
        public long AllianceId;
        public long BossId;
        public long troopsCount;
        public long CTime;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref AllianceId);
            changed |= DatabaseTools.UpdateData(data, "boss_id", ref BossId);
            changed |= DatabaseTools.UpdateData(data, "troops_count", ref troopsCount);
            changed |= DatabaseTools.UpdateData(data, "ctime", ref CTime);
            return changed;
        }
    }

    public class AllianceBossDB : BaseDB<AllianceBossData>
    {
        public event Action<AllianceBossData> onDataChanged;

        protected override string KeyName
        {
            get { return "alliance_id"; }
        }

        /// <summary>
        /// The boss of the player's alliance, or null when it has none.
        /// </summary>
        public AllianceBossData GetAllianceBossData()
        {
            return Get(PlayerData.inst.allianceId);
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(Get(id));
        }
    }
}
