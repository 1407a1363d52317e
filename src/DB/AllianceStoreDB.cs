using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The goods the alliance stores hold, as the server sent them, keyed by alliance, store and
    /// config row. The store dialog clears it before asking the server for the current stock.
    /// </summary>
    public class AllianceStoreDB
    {
        public event Action<AllianceStoreDataKey> onDataChanged;

        private Dictionary<AllianceStoreDataKey, AllianceStoreData> _datas = new Dictionary<AllianceStoreDataKey, AllianceStoreData>();

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                if (row == null)
                    continue;
                long allianceId = 0, internalId = 0;
                string storeType = string.Empty;
                DatabaseTools.UpdateData(row, "alliance_id", ref allianceId);
                DatabaseTools.UpdateData(row, "store_type", ref storeType);
                DatabaseTools.UpdateData(row, "internal_id", ref internalId);
                AllianceStoreDataKey key = new AllianceStoreDataKey(allianceId, storeType, internalId);
                AllianceStoreData data;
                if (!_datas.TryGetValue(key, out data))
                {
                    data = new AllianceStoreData();
                    _datas.Add(key, data);
                }
                if (data.Decode(row, updateTime) && onDataChanged != null)
                    onDataChanged(key);
            }
        }

        public void Clear()
        {
            _datas.Clear();
        }

        /// <summary>
        /// The goods of the player's alliance in one store.
        /// </summary>
        public List<AllianceStoreData> GetMyAllianceStoreDataListByType(string storeType)
        {
            long allianceId = PlayerData.inst.allianceId;
            List<AllianceStoreData> result = new List<AllianceStoreData>();
            foreach (AllianceStoreData data in _datas.Values)
            {
                if (data.allianceId == allianceId && data.storeType == storeType)
                    result.Add(data);
            }
            return result;
        }
    }
}
