/*
 * Stores alliance fortress buildings by fortress id and raises events when they are created,
 * updated or removed. UpdateDatas and RemoveDatas take server ArrayLists of hashtables. An update
 * for an unknown fortress_id falls through to Add, so the same path both creates and refreshes
 * entries. Each create, update or remove event is followed by onDataChanged, so one handler can
 * follow every change. The query methods scan the stored values linearly: by the player's
 * alliance, config id, coordinates or march. Several of them compare against
 * PlayerData.inst.allianceId.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace DB
{
    public class AllianceFortressDB
    {
        /// <summary>
        /// Raised after each of the three specific events, with the same fortress.
        /// </summary>
        public event Action<AllianceFortressData> onDataChanged;
        public event Action<AllianceFortressData> onDataUpdate;
        public event Action<AllianceFortressData> onDataCreate;
        public event Action<AllianceFortressData> onDataRemoved;

        private Dictionary<long, AllianceFortressData> _datas = new Dictionary<long, AllianceFortressData>();
        
        public AllianceFortressDB()
        {
        }
        /// <summary>
        /// Estimates memory as a function of the fortress type and the current entry count.
        /// </summary>
        public long GetMemorySize()
        {
            return DatabaseUtils.GetMemorySize(typeof(AllianceFortressData), this._datas.Count);
        }
        
        private void PublishOnDataChangedEvent(AllianceFortressData fortress)
        {
            if (this.onDataChanged != null)
                this.onDataChanged(fortress);
        }

        /// <summary>
        /// The specific event fires first, then onDataChanged.
        /// </summary>
        private void PublishOnDataCreateEvent(AllianceFortressData fortress)
        {
            if (this.onDataCreate != null)
                this.onDataCreate(fortress);
            this.PublishOnDataChangedEvent(fortress);
        }

        private void PublishOnDataUpdateEvent(AllianceFortressData fortress)
        {
            if (this.onDataUpdate != null)
                this.onDataUpdate(fortress);
            this.PublishOnDataChangedEvent(fortress);
        }

        private void PublishOnDataRemovedEvent(AllianceFortressData fortress)
        {
            if (this.onDataRemoved != null)
                this.onDataRemoved(fortress);
            this.PublishOnDataChangedEvent(fortress);
        }


        //create
        private bool Add(object orgData, long updateTime)
        {
            // Non-hashtable input is rejected before any record is built.
            Hashtable data = orgData as Hashtable;
            if (data == null)
                return false;

            AllianceFortressData fortress = new AllianceFortressData();
            // Added only when Decode returns true and the decoded fortressId is not already a key.
            // A duplicate id is discarded without raising events.
            if (fortress.Decode(data, updateTime) && !_datas.ContainsKey(fortress.fortressId))
            {
                _datas.Add(fortress.fortressId, fortress);

                this.PublishOnDataCreateEvent(fortress);
                return true;
            }
            return false;
        }

        //update
        private bool Update(object orgData, long updateTime)
        {
            Hashtable data = orgData as Hashtable;
            if (data == null)
                return false;

            long fortressId = 0;
            // Reads just fortress_id to locate the entry; the full decode follows.
            DatabaseTools.UpdateData(data, "fortress_id", ref fortressId);
            if (_datas.ContainsKey(fortressId))
            {
                var fortress = _datas[fortressId];
                // An existing fortress raises onDataUpdate only when Decode returns true.
                if (fortress.Decode(data, updateTime))
                {
                    this.PublishOnDataUpdateEvent(fortress);
                    return true;
                }
                return false;
            }
            // Unknown fortress ids are created through Add, using the whole payload.
            return Add(orgData, updateTime);
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList array = orgDatas as ArrayList;
            if (array == null)
                return;
            // Return values are ignored, so rejected elements are skipped and the loop goes on.
            for (int i = 0, size = array.Count; i < size; ++i)
            {
                Update(array[i], updateTime);
            }
        }

        //delete
        private bool Remove(long fortressId, long updateTime)
        {
            // The entry is removed before the event fires, so handlers calling Get get null for
            // this id. Unknown ids do nothing and return false.
            if (_datas.ContainsKey(fortressId))
            {
                var fortress = _datas[fortressId];
                _datas.Remove(fortressId);

                this.PublishOnDataRemovedEvent(fortress);
                return true;
            }
            return false;
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList array = orgDatas as ArrayList;
            if (array == null)
                return;
            for (int i = 0, size = array.Count; i < size; ++i)
            {
                long fortressId = 0;
                // Each removal element needs only fortress_id. Other keys are ignored.
                DatabaseTools.UpdateData(array[i] as Hashtable, "fortress_id", ref fortressId);
                Remove(fortressId, updateTime);
            }
        }

        //interfaces
        public void DelMyFortressData(long fortressId)
        {
            // Passes fortressId as the building id. The lookup succeeds only for the player's own
            // alliance, so other alliances' fortresses are never removed here.
            AllianceFortressData fortress = GetMyFortressDataByBuildingId(fortressId);
            if (fortress != null)
                this.Remove(fortress.fortressId, NetServerTime.inst.ServerTimestamp);
        }

        /// <summary>
        /// buildingId就是BuildingID, 为了精确到联盟内的各个建筑, 这里使用building Id 来索引
        /// </summary>
        /// <param name="buildingId"></param>
        public AllianceFortressData GetMyFortressDataByBuildingId(long buildingId)
        {
            // Matches the dictionary key against buildingId and also requires the fortress to
            // belong to the player's current alliance.
            if (_datas.Count > 0)
            {
                foreach (var fortress in _datas)
                {
                    if (fortress.Key == buildingId && fortress.Value.allianceId == PlayerData.inst.allianceId)
                        return fortress.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 这里使用配置文件中的Index , 目的是获取某一类型的建筑, 不精确到MapTile上的index
        /// </summary>
        /// <param name="buildingConfigId"></param>
        public AllianceFortressData GetMyFortressDataByBuildingConfigId(long buildingConfigId)
        {
            if (_datas.Count > 0)
            {
                // Returns the first match found. Dictionary enumeration order is not defined, so
                // with several matches which one is returned is not fixed.
                foreach (var fortress in _datas.Values)
                {
                    if (fortress.allianceId == PlayerData.inst.allianceId)
                    {
                        if (fortress.ConfigId == buildingConfigId)
                            return fortress;
                    }
                }
            }
            return null;
        }

        public AllianceFortressData GetFortressDataByBuildingConfigId(long buildingConfigId, long allianceId)
        {
            if (_datas.Count > 0)
            {
                foreach (var fortress in _datas.Values)
                {
                    if (fortress.allianceId == allianceId)
                    {
                        if (fortress.ConfigId == buildingConfigId)
                            return fortress;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares only X and Y, not K. The first fortress at those coordinates is returned,
        /// whatever its K.
        /// </summary>
        public AllianceFortressData Get(long x, long y)
        {
            foreach (var fortress in _datas.Values)
            {
                if (fortress.Location.X == x)
                {
                    if (fortress.Location.Y == y)
                        return fortress;
                }
            }
            return null;
        }

        public AllianceFortressData Get(long fortressId)
        {
            AllianceFortressData data = null;
            _datas.TryGetValue(fortressId, out data);
            return data;
        }

        /// <summary>
        /// Unlike Get(x, y), this also requires K to match.
        /// </summary>
        public AllianceFortressData GetDataByCoordinate(Coordinate location)
        {
            foreach (var fortress in _datas.Values)
            {
                if (fortress.Location.K == location.K)
                {
                    if (fortress.Location.X == location.X)
                    {
                        if (fortress.Location.Y == location.Y)
                            return fortress;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Always returns a new list, which is empty when the alliance has no fortresses.
        /// </summary>
        public List<AllianceFortressData> GetByAllianceId(long allianceId)
        {
            List<AllianceFortressData> list = new List<AllianceFortressData>();
            using(Dictionary<long, AllianceFortressData>.Enumerator gen = _datas.GetEnumerator())
            {
                while (gen.MoveNext())
                {
                    var item = gen.Current;
                    AllianceFortressData fortress = item.Value;
                    if (fortress.allianceId == allianceId)
                        list.Add(fortress);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first fortress whose HasMarch reports the march, or null.
        /// </summary>
        public AllianceFortressData GetByMarchId(long marchId)
        {
            using (Dictionary<long, AllianceFortressData>.Enumerator gen = _datas.GetEnumerator())
            {
                while (gen.MoveNext())
                {
                    var item = gen.Current;
                    AllianceFortressData fortress = item.Value;
                    if (fortress.HasMarch(marchId))
                        return fortress;
                }
            }
            return null;
        }

        /// <summary>
        /// The main fortress is the player's alliance fortress whose building config has type 0.
        /// Fortresses with no config entry are skipped.
        /// </summary>
        public AllianceFortressData GetMyMainFortress()
        {
            foreach (var item in _datas)
            {
                if (item.Value.allianceId == PlayerData.inst.allianceId)
                {
                    AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(item.Value.ConfigId);
                    if (info != null && info.type == 0)
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }
    }
}
