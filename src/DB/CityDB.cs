/*
 * Holds city records in a dictionary sorted by city id, fed by batches of Hashtable records.
 * UpdateDatas passes each record to Update, which reads "city_id" and then either decodes into the
 * stored CityData or falls back to Add. RemoveDatas turns each element into an id and removes that
 * city only if CityData.CheckUpdateTime accepts the timestamp. Create and update raise their own
 * event, then onDataChanged, then onCityTroopChanged when the record carried a "city_troop" key.
 * Lookup by id is direct, while lookup by location or owner uid scans every city.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class CityDB
    {
        /// <summary>
        /// These are bit flags: troop is bit 0 (value 1) and all equals troop. They combine with |
        /// and are tested with &amp;.
        /// </summary>
        public enum ActionType
        {
            none    = 0,
            troop   = 1 << 0,

            all     = troop,
        }

        /// <summary>
        /// Because the keys are sorted, the scans in Get(Coordinate), GetByUid and ShowInfo run in
        /// ascending id order, and the lowest matching id wins.
        /// </summary>
        private SortedDictionary<long, CityData> _datas = new SortedDictionary<long, CityData>();

        #region Event
        public event System.Action<long> onDataChanged;
        public event System.Action<long> onDataUpdate;
        public event System.Action<long> onDataCreate;
        public event System.Action<long> onDataRemove;
        public event System.Action onDataRemoved;
        public event System.Action<long> onCityTroopChanged;
        #endregion

        #region Getters and Setters
        public long GetMemorySize()
        {
            return DatabaseUtils.GetMemorySize(typeof(CityData), _datas.Count);
        }

        /// <summary>
        /// Broadcast info.
        /// </summary>
        /// <param name="cityId">City identifier.</param>
        public void Publish_OnDataChanged(long cityId, ActionType actionType = ActionType.none)
        {
            // onDataChanged fires first, and then the events selected by actionType are raised
            // through Publish_OtherActions.
            if (null != onDataChanged)
                onDataChanged(cityId);

            Publish_OtherActions(cityId, actionType);
        }

        public void Publish_OnDataCreate(long cityId, ActionType actionType = ActionType.none)
        {
            if (null != onDataCreate)
                onDataCreate(cityId);

            Publish_OnDataChanged(cityId, actionType);
        }

        public void Publish_OnDataUpdate(long cityId, ActionType actionType = ActionType.none)
        {
            if (null != onDataUpdate)
                onDataUpdate(cityId);

            Publish_OnDataChanged(cityId, actionType);
        }

        /// <summary>
        /// Unlike create and update, the change and troop events fire before onDataRemove. The
        /// troop flag is forced, so troop listeners always hear about a removed city.
        /// </summary>
        public void Publish_OnDataRemove(long cityId)
        {
            Publish_OnDataChanged(cityId, ActionType.troop);

            if (null != onDataRemove)
                onDataRemove(cityId);
        }

        public void Publish_OnDataRemoved(ActionType actionType = ActionType.none)
        {
            if (null != onDataRemoved)
                onDataRemoved();
        }

        public void Publish_OtherActions(long cityId, ActionType actionType = ActionType.troop)
        {

            // For example, actionType troop gives 1 & 1 = 1 > 0, so the listener fires, while none
            // gives 0 and nothing fires. The default here is troop, not none.
            if ((ActionType.troop & actionType) > 0 && null != onCityTroopChanged)
                onCityTroopChanged(cityId);
        }
        #endregion

        /// <summary>
        /// A city is added only when Decode succeeds, the id is not -1 and the id is not yet
        /// stored. Any other case returns false and raises no event.
        /// </summary>
        private bool Add(object orgData, long updateTime)
        {
            if (null == orgData)
                return false;

            Hashtable hashtable = orgData as Hashtable;
            if (null == hashtable)
                return false;

            CityData cityData = new CityData();
            if (cityData.Decode(hashtable, updateTime) && -1 != cityData.cityId && !_datas.ContainsKey(cityData.cityId))
            {
                _datas.Add(cityData.cityId, cityData);

                Publish_OnDataCreate(cityData.cityId, CheckActionType(orgData));

                return true;
            }

            return false;
        }

        public bool Update(object orgData, long updateTime)
        {
            if (null == orgData)
                return false;

            Hashtable hashtable = orgData as Hashtable;
            if (null == hashtable)
                return false;

            // The key is read before decoding. A result of -1 means "city_id" is missing, null or
            // not numeric, and such a record is rejected without being added.
            long key = CheckKeyFromData(hashtable);
            if (-1 == key)
                return false;

            if (_datas.ContainsKey(key))
            {
                // The stored entry is decoded in place. If Decode returns false, the method raises
                // no event and returns false.
                if (_datas[key].Decode(hashtable, updateTime))
                {
                    Publish_OnDataUpdate(key, CheckActionType(orgData));
                    return true;
                }

                return false;
            }

            // An unknown id falls through to Add, which decodes the record into a fresh CityData.
            return Add(orgData, updateTime);
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList vecDatas = orgDatas as ArrayList;
            if (null == vecDatas)
                return;

            int length = vecDatas.Count;
            for (int i = 0; i < length; i++)
            {
                Update(vecDatas[i], updateTime);
            }
        }

        public bool Remove(long id, long updateTime)
        {
            // The stored city's CheckUpdateTime decides whether the removal applies. When it
            // returns false, the city stays and no event fires.
            if (_datas.ContainsKey(id) && _datas[id].CheckUpdateTime(updateTime))
            {
                // Events fire before the deletion, so handlers can still call Get(id).
                Publish_OnDataRemove(id);
                _datas.Remove(id);

                Publish_OnDataRemoved();
                return true;
            }

            return false;
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList vecDatas = orgDatas as ArrayList;
            if (null == vecDatas)
                return;

            int length = vecDatas.Count;
            for (int i = 0; i < length; i++)
            {
                long id = 0;
                // id starts at 0 and is passed by ref so DatabaseTools.UpdateData can fill it from
                // the element's string form.
                DatabaseTools.UpdateData(vecDatas[i].ToString(), ref id);

                Remove(id, updateTime);
            }
        }

        /// <summary>
        /// Gets the city data by specifix location.
        /// </summary>
        /// <returns>The <see cref="DB.CityData"/>.</returns>
        /// <param name="location">Location.</param>
        public CityData Get(Coordinate location)
        {
            // Compares K, Y and X field by field and returns the first city in id order at that
            // location, or null if there is none.
            foreach (var cityData in _datas.Values)
                if (cityData.cityLocation.K == location.K &&
                    cityData.cityLocation.Y == location.Y &&
                    cityData.cityLocation.X == location.X)
                    return cityData;

            return null;
        }

        public CityData Get(long id)
        {
            // An unknown id returns null rather than throwing.
            if (_datas.ContainsKey(id))
                return _datas[id];

            return null;
        }

        public CityData GetByUid(long uid)
        {
            // Returns the lowest-id city whose cityOwnerId equals uid, or null when that uid owns
            // none.
            foreach (var cityData in _datas)
                if (cityData.Value.cityOwnerId == uid)
                    return cityData.Value;

            return null;
        }

        private long CheckKeyFromData(object orgData)
        {
            if (null == orgData)
                return -1;

            Hashtable hashtable = orgData as Hashtable;
            if (null == hashtable)
                return -1;

            long key = -1;
            if (!hashtable.ContainsKey("city_id"))
                return key;

            if (null == hashtable["city_id"])
                return key;

            // TryParse sets key to 0 on failure, so -1 is returned explicitly. For example, "42"
            // gives 42, while "abc" gives -1.
            if (long.TryParse(hashtable["city_id"].ToString(), out key))
                return key;

            return -1;
        }

        /// <summary>
        /// Returns troop whenever the parsed hash has a "city_troop" key, whatever its value.
        /// Returns none if DatabaseTools.CheckAndParseOrgData rejects the input.
        /// </summary>
        public ActionType CheckActionType(object orgData)
        {
            Hashtable orgDataHash = null;
            if (!DatabaseTools.CheckAndParseOrgData(orgData, out orgDataHash))
                return ActionType.none;

            ActionType actionType = ActionType.none;
            if (orgDataHash.ContainsKey("city_troop"))
                actionType |= ActionType.troop;

            return actionType;
        }

        public void ShowInfo()
        {
            // Builds and logs a text summary of every city id and name.
            string content = "<color=blue>City Database Info </color>\n";
            content += "City count : " + _datas.Count + "\n";
            // Appends one entry per city in ascending id order.
            foreach (long key in _datas.Keys)
                content += "  City : " + key + " : " + _datas[key].cityName;

            foreach (long key in _datas.Keys)
            {
                if (key == PlayerData.inst.cityId)
                    continue;
            }
            // Writes the summary to the Unity console.
            UnityEngine.Debug.Log(content);
        }
    }
}
