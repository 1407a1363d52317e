using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// An alliance building on the world map (warehouse, super mine, portal, hospital, temple):
    /// whose it is, which building config it is, where it stands, its state ("unComplete",
    /// "building", "complete" ...), its durability and the marches stationed in it.
    /// </summary>
    public class AllianceBuildingData : BaseData
    {
        public long buildingId;
        public long allianceId;
        public long ConfigId;
        public string Name = string.Empty;
        public string State = string.Empty;
        public Coordinate Location;
        public long Durability;
        public long MaxTroopsCount;
        /// <summary>
        /// 1 once the building is being removed.
        /// </summary>
        public int ClearAway;
        /// <summary>
        /// The job of the building's running construction, repair or demolition; 0 for none.
        /// </summary>
        public long JobId;
        /// <summary>
        /// The marches stationed in the building: player uid to that player's march id.
        /// </summary>
        public Dictionary<long, long> Troops = new Dictionary<long, long>();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            return DecodeFields(data);
        }

        /// <summary>
        /// Reads the fields of a row that passed the time check; true when one changed. The kinds
        /// with fields of their own override it, starting with base.DecodeFields.
        /// </summary>
        protected virtual bool DecodeFields(Hashtable data)
        {
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "building_id", ref buildingId);
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
            changed |= DatabaseTools.UpdateData(data, "name", ref Name);
            changed |= DatabaseTools.UpdateData(data, "state", ref State);
            changed |= DatabaseTools.UpdateData(data, "k", ref Location.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref Location.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
            changed |= DatabaseTools.UpdateData(data, "durability", ref Durability);
            changed |= DatabaseTools.UpdateData(data, "max_troops", ref MaxTroopsCount);
            changed |= DatabaseTools.UpdateData(data, "clear_away", ref ClearAway);
            changed |= DatabaseTools.UpdateData(data, "job_id", ref JobId);
            changed |= StationedTroops.Update(data, "troops", ref Troops);
            return changed;
        }

        /// <summary>
        /// Built up: no longer waiting for its construction to start or finish.
        /// </summary>
        public bool IsComplete
        {
            get { return State != "unComplete" && State != "building"; }
        }

        public bool HasMarch(long marchId)
        {
            return Troops.ContainsValue(marchId);
        }

        /// <summary>
        /// The player's march stationed in the building; 0 when the player has none there.
        /// </summary>
        public long MyTroopId
        {
            get { return StationedTroops.MyMarchId(Troops); }
        }

        /// <summary>
        /// The troops of the marches stationed in the building.
        /// </summary>
        public long CurrentTroopsCount
        {
            get { return StationedTroops.CountTroops(Troops); }
        }
    }

    /// <summary>
    /// The alliance buildings of one kind, of all alliances, keyed by building_id. A row for an
    /// unknown building adds it; RemoveDatas takes rows (or ids) of buildings that are gone. The
    /// tables raise their own events from the hooks.
    /// </summary>
    public abstract class AllianceBuildingDB<T> where T : AllianceBuildingData, new()
    {
        protected Dictionary<long, T> _datas = new Dictionary<long, T>();

        /// <summary>Each specific event is followed by onDataChanged.</summary>
        public event Action<T> onDataChanged;
        public event Action<T> onDataCreate;
        public event Action<T> onDataUpdate;
        public event Action<T> onDataRemove;

        private void OnCreated(T data)
        {
            if (onDataCreate != null)
                onDataCreate(data);
            if (onDataChanged != null)
                onDataChanged(data);
        }

        private void OnUpdated(T data)
        {
            if (onDataUpdate != null)
                onDataUpdate(data);
            if (onDataChanged != null)
                onDataChanged(data);
        }

        private void OnRemoved(T data)
        {
            if (onDataRemove != null)
                onDataRemove(data);
            if (onDataChanged != null)
                onDataChanged(data);
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                long id = 0;
                if (row == null || !DatabaseTools.UpdateData(row, "building_id", ref id))
                    continue;
                T data;
                if (_datas.TryGetValue(id, out data))
                {
                    if (data.Decode(row, updateTime))
                        OnUpdated(data);
                }
                else
                {
                    data = new T();
                    if (!data.Decode(row, updateTime))
                        continue;
                    _datas.Add(id, data);
                    OnCreated(data);
                }
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                long id = 0;
                if (!DatabaseTools.UpdateData(rows[i] as Hashtable, "building_id", ref id) && !DatabaseTools.UpdateData(rows[i], ref id))
                    continue;
                T data;
                if (!_datas.TryGetValue(id, out data) || !data.CheckUpdateTime(updateTime))
                    continue;
                _datas.Remove(id);
                OnRemoved(data);
            }
        }

        public T Get(long buildingId)
        {
            T data;
            _datas.TryGetValue(buildingId, out data);
            return data;
        }

        /// <summary>
        /// The building at x, y in any kingdom; GetDataByCoordinate also compares the kingdom.
        /// </summary>
        public T Get(long x, long y)
        {
            foreach (T data in _datas.Values)
            {
                if (data.Location.X == x && data.Location.Y == y)
                    return data;
            }
            return null;
        }

        public T GetDataByCoordinate(Coordinate location)
        {
            foreach (T data in _datas.Values)
            {
                if (data.Location.K == location.K && data.Location.X == location.X && data.Location.Y == location.Y)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// The first building of the alliance, or null.
        /// </summary>
        public T GetByAllianceID(long allianceId)
        {
            foreach (T data in _datas.Values)
            {
                if (data.allianceId == allianceId)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// The player's alliance's building of that config, or null.
        /// </summary>
        public T GetMyDataByBuildingConfigId(long configId)
        {
            long allianceId = PlayerData.inst.allianceId;
            foreach (T data in _datas.Values)
            {
                if (data.allianceId == allianceId && data.ConfigId == configId)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// The player's alliance's building of this kind, or null when it has none (or the player
        /// is in no alliance).
        /// </summary>
        public T GetMyData()
        {
            long allianceId = PlayerData.inst.allianceId;
            return allianceId > 0 ? GetByAllianceID(allianceId) : null;
        }
    }
}
