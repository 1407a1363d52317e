using System;
using System.Collections;
using System.Collections.Generic;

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
        public Coordinate Location;
        public long MaxTroopsCount;
        /// <summary>
        /// The marches stationed in the hall: player uid to that player's march id.
        /// </summary>
        public Dictionary<long, long> Troops = new Dictionary<long, long>();

        public long BuildingID
        {
            get { return buildingId; }
        }

        public long AllianceID
        {
            get { return allianceId; }
        }

        /// <summary>
        /// The troops of the marches stationed in the hall.
        /// </summary>
        public long CurrentTroopsCount
        {
            get { return StationedTroops.CountTroops(Troops); }
        }

        /// <summary>
        /// The player's march stationed in the hall; 0 when the player has none there.
        /// </summary>
        public long MyTroopId
        {
            get { return StationedTroops.MyMarchId(Troops); }
        }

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
            changed |= DatabaseTools.UpdateData(data, "max_troops", ref MaxTroopsCount);
            changed |= StationedTroops.Update(data, "troops", ref Troops);
            changed |= DatabaseTools.UpdateData(data, "k", ref Location.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref Location.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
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
        public event Action<AllianceValhallaData> OnDataUpdate;
        public event Action<AllianceValhallaData> OnDataRemove;

        protected override string KeyName
        {
            get { return "building_id"; }
        }

        protected override void OnDataChanged(long id)
        {
            if (OnDataUpdate != null)
                OnDataUpdate(Get(id));
        }

        protected override void OnDataRemoved(long id, AllianceValhallaData data)
        {
            if (OnDataRemove != null)
                OnDataRemove(data);
        }

        /// <summary>
        /// The hall at x, y in any kingdom, or null.
        /// </summary>
        public AllianceValhallaData Get(long x, long y)
        {
            foreach (AllianceValhallaData data in _datas.Values)
            {
                if (data.Location.X == x && data.Location.Y == y)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// The hall at location (kingdom included), or null.
        /// </summary>
        public AllianceValhallaData GetDataByCoordinate(Coordinate location)
        {
            foreach (AllianceValhallaData data in _datas.Values)
            {
                if (data.Location.K == location.K && data.Location.X == location.X && data.Location.Y == location.Y)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// The player's alliance's hall of valor, or null.
        /// </summary>
        public AllianceValhallaData GetMyValhallaData()
        {
            long allianceId = PlayerData.inst.allianceId;
            foreach (AllianceValhallaData data in _datas.Values)
            {
                if (data.allianceId == allianceId)
                    return data;
            }
            return null;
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
