using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// Which request a trade row is: the requesting member and the job that times it.
    /// </summary>
    public struct AllianceTradeIdentifier
    {
        public long uid;
        public long jobId;
    }

    /// <summary>
    /// A member's open request for one resource ("food", "wood", "silver", "ore") until expireTime.
    /// </summary>
    public class AllianceTradeData : BaseData
    {
        public AllianceTradeIdentifier identifier;
        public string resourceClass = string.Empty;
        public long expireTime;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref identifier.uid);
            changed |= DatabaseTools.UpdateData(data, "job_id", ref identifier.jobId);
            changed |= DatabaseTools.UpdateData(data, "resource_class", ref resourceClass);
            changed |= DatabaseTools.UpdateData(data, "expire_time", ref expireTime);
            return changed;
        }
    }

    /// <summary>
    /// The open trade requests of one alliance, keyed by job id.
    /// </summary>
    public class AllianceTradesContainer
    {
        public Dictionary<long, AllianceTradeData> datas = new Dictionary<long, AllianceTradeData>();

        /// <summary>
        /// Each row names its alliance; rows of alliances not in DB_Alliance are dropped.
        /// </summary>
        public static void UpdateDatas(object orgData, long updateTime)
        {
            ArrayList rows = orgData as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                long allianceId = 0;
                long jobId = 0;
                DatabaseTools.UpdateData(row, "alliance_id", ref allianceId);
                DatabaseTools.UpdateData(row, "job_id", ref jobId);
                AllianceData alliance = DBManager.inst.DB_Alliance.Get(allianceId);
                if (alliance == null || jobId == 0)
                    continue;
                AllianceTradeData trade;
                if (!alliance.trades.datas.TryGetValue(jobId, out trade))
                {
                    trade = new AllianceTradeData();
                    alliance.trades.datas.Add(jobId, trade);
                }
                if (trade.Decode(row, updateTime))
                    DBManager.inst.DB_Alliance.Publish_OnDataChanged(allianceId);
            }
        }
    }
}
