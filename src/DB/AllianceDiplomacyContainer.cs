/*
 * Keeps, per alliance, its diplomatic relations with other alliances, keyed by the opposite
 * alliance's id. The static UpdateDatas and RemoveDatas take a server ArrayList of hashtables. For
 * each element they read alliance_id, find that alliance in DBManager.inst.DB_Alliance, and pass
 * the element to that alliance's diplomacy member. Then they publish an update for that alliance.
 * Elements whose alliance is not in that store are skipped.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class AllianceDiplomacyContainer
    {
        /// <summary>
        /// Keyed by opposite_alliance_id, so each alliance holds at most one relation record per
        /// other alliance.
        /// </summary>
        public Dictionary<long, AllianceDiplomacyData> datas = new Dictionary<long, AllianceDiplomacyData>();

        public AllianceDiplomacyContainer() { }

        /// <summary>
        /// Returns null when no relation with allianceId is stored, since TryGetValue leaves data
        /// at null.
        /// </summary>
        public AllianceDiplomacyData Get(long allianceId)
        {
            AllianceDiplomacyData data = null;
            this.datas.TryGetValue(allianceId, out data);
            return data;
        }

        public static void UpdateDatas(object orgData, long updateTime)
        {
            if (orgData == null)
            {
                return;
            }
            var array = orgData as ArrayList;
            for (int i = 0; i < array.Count; i++)
            {
                // The owning alliance comes from alliance_id. The record inside it is later keyed
                // by opposite_alliance_id.
                long id = AllianceDiplomacyData.GetAllianceID(array[i]);
                var alliance = DBManager.inst.DB_Alliance.Get(id);
                if (alliance != null)
                {
                    alliance.diplomacy.Update(array[i], updateTime);
                    // Published whenever the alliance exists, even if Update returned false.
                    DBManager.inst.DB_Alliance.Publish_OnDataUpdate(id);
                }
            }
        }

        public static void RemoveDatas(object orgData, long updateTime)
        {
            if (orgData == null)
            {
                return;
            }
            var array = orgData as ArrayList;
            for (int i = 0; i < array.Count; i++)
            {
                long id = AllianceDiplomacyData.GetAllianceID(array[i]);
                var alliance = DBManager.inst.DB_Alliance.Get(id);
                if (alliance != null)
                {
                    alliance.diplomacy.Remove(array[i], updateTime);
                    DBManager.inst.DB_Alliance.Publish_OnDataUpdate(id);
                }
            }
        }

        /// <summary>
        /// Re-decodes an existing record in place. An unknown opposite id gets a fresh record,
        /// which is stored only if its first Decode returns true, so failed decodes leave no empty
        /// entry.
        /// </summary>
        private bool Update(object orgData, long updateTime)
        {
            long oppAllianceID = AllianceDiplomacyData.GetOppAllianceID(orgData);
            if (this.datas.ContainsKey(oppAllianceID))
            {
                return this.datas[oppAllianceID].Decode(orgData, updateTime);
            }
            else
            {
                AllianceDiplomacyData newData = new AllianceDiplomacyData();
                if (newData.Decode(orgData, updateTime))
                {
                    this.datas.Add(oppAllianceID, newData);
                    return true;
                }
                return false;
            }
        }

        private bool Remove(object orgData, long updateTime)
        {
            long oppAllianceID = AllianceDiplomacyData.GetOppAllianceID(orgData);
            // An entry is dropped only when CheckUpdateTime accepts updateTime. Otherwise the call
            // returns false and the record stays.
            if (this.datas.ContainsKey(oppAllianceID) && this.datas[oppAllianceID].CheckUpdateTime(updateTime))
            {
                this.datas.Remove(oppAllianceID);
                return true;
            }
            return false;
        }
    }
}
