using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A counter the server keeps for the player (table "stats"), by name: how often the player
    /// did something ("is_commented": rated the game).
    /// </summary>
    public class StatsData : BaseData
    {
        public string name = string.Empty;
        public long count;
        /// <summary>
        /// When the counter last changed (server seconds).
        /// </summary>
        public long mtime;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "name", ref name);
            changed |= DatabaseTools.UpdateData(data, "count", ref count);
            changed |= DatabaseTools.UpdateData(data, "mtime", ref mtime);
            return changed;
        }
    }

    public class StatsDB
    {
        private Dictionary<string, StatsData> _datas = new Dictionary<string, StatsData>();

        /// <summary>
        /// Null for a counter the server never sent.
        /// </summary>
        public StatsData Get(string name)
        {
            StatsData data;
            _datas.TryGetValue(name, out data);
            return data;
        }

        /// <summary>
        /// Sets a counter here, as the server will have it after a request that changes it: row
        /// holds its "name" and new "value", taken at updateTime.
        /// </summary>
        public void Update(Hashtable row, long updateTime)
        {
            Hashtable stat = new Hashtable();
            stat["name"] = row["name"];
            stat["count"] = row["value"];
            stat["mtime"] = updateTime / 1000;
            ArrayList rows = new ArrayList();
            rows.Add(stat);
            UpdateDatas(rows, updateTime);
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                string name = null;
                if (!DatabaseTools.UpdateData(row, "name", ref name))
                    continue;
                StatsData data;
                if (!_datas.TryGetValue(name, out data))
                {
                    data = new StatsData();
                    _datas.Add(name, data);
                }
                data.Decode(row, updateTime);
            }
        }
    }
}
