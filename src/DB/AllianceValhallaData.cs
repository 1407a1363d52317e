using System.Collections;

namespace DB
{
    /// <summary>
    /// An alliance's hall of valor on the map (table "alliance_valhalla"): which building config it
    /// is, whether it is still being built, its durability, and ClearAway 1 once it is being
    /// removed.
    /// </summary>
    public class AllianceValhallaData : BaseData
    {
        public enum State
        {
            UNCOMPLETE,
            COMPLETE,
        }

        public long buildingId;
        public long allianceId;
        public long ConfigId;
        public long Durability;
        public int ClearAway;
        public State CurrentState;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "building_id", ref buildingId);
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
            changed |= DatabaseTools.UpdateData(data, "durability", ref Durability);
            changed |= DatabaseTools.UpdateData(data, "clear_away", ref ClearAway);
            string state = null;
            if (DatabaseTools.UpdateData(data, "state", ref state))
            {
                State newState = state == "complete" ? State.COMPLETE : State.UNCOMPLETE;
                changed |= newState != CurrentState;
                CurrentState = newState;
            }
            return changed;
        }
    }

    public class AllianceValhallaDB : BaseDB<AllianceValhallaData>
    {
        protected override string KeyName
        {
            get { return "building_id"; }
        }

        /// <summary>
        /// The player's alliance's building of that config, or null.
        /// </summary>
        public AllianceValhallaData GetMyValhallaDataByBuildingConfigId(long configId)
        {
            long allianceId = PlayerData.inst.allianceId;
            foreach (AllianceValhallaData data in _datas.Values)
            {
                if (data.allianceId == allianceId && data.ConfigId == configId)
                    return data;
            }
            return null;
        }
    }
}
