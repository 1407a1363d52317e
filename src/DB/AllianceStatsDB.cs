/*
 * Stores the server's named counters for each alliance in a map keyed first by alliance id and
 * then by counter name. UpdateDatas creates an entry the first time a pair appears, then decodes
 * each row into it. Get reads the counters back. No events are raised, and what Decode returns is
 * ignored, so listeners learn nothing of updates.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A counter the server keeps for an alliance (table "alliance_stats"), by name: how often the
    /// alliance did something ("edit_alliance_name": renamed itself).
    /// </summary>
    public class AllianceStatsData : BaseData
    {
        public long allianceId;
        public string name = string.Empty;
        public long value;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "name", ref name);
            changed |= DatabaseTools.UpdateData(data, "value", ref value);
            return changed;
        }
    }

    public class AllianceStatsDB
    {
        /// <summary>
        /// Alliance id to counter name to entry, with one entry per pair.
        /// </summary>
        private Dictionary<long, Dictionary<string, AllianceStatsData>> _datas = new Dictionary<long, Dictionary<string, AllianceStatsData>>();

        /// <summary>
        /// Null for a counter the server never sent.
        /// </summary>
        public AllianceStatsData Get(long allianceId, string name)
        {
            Dictionary<string, AllianceStatsData> byName;
            // Starts as null, so an unknown alliance and an unknown name both give null.
            AllianceStatsData data = null;
            if (_datas.TryGetValue(allianceId, out byName))
                byName.TryGetValue(name, out data);
            return data;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                long allianceId = 0;
                // Starts as null, and the row is skipped unless reading both alliance_id and name
                // returns true.
                string name = null;
                if (row == null || !DatabaseTools.UpdateData(row, "alliance_id", ref allianceId) || !DatabaseTools.UpdateData(row, "name", ref name))
                    continue;
                Dictionary<string, AllianceStatsData> byName;
                if (!_datas.TryGetValue(allianceId, out byName))
                {
                    byName = new Dictionary<string, AllianceStatsData>();
                    _datas.Add(allianceId, byName);
                }
                AllianceStatsData data;
                if (!byName.TryGetValue(name, out data))
                {
                    data = new AllianceStatsData();
                    byName.Add(name, data);
                }
                // The result is discarded. A counter update reaches readers only through the next
                // Get.
                data.Decode(row, updateTime);
            }
        }
    }
}
