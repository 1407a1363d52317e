using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// An alliance's hospital on the map (table "alliance_hospital").
    /// </summary>
    public class AllianceHospitalData : AllianceBuildingData
    {
        /// <summary>
        /// Whether the building is built up (AllianceBuildingData.IsComplete). The name hides the
        /// inherited string field State here; code that reads that string goes through
        /// AllianceBuildingData.
        /// </summary>
        public new enum State
        {
            UNCOMPLETE,
            COMPLETE,
        }

        public State CurrentState
        {
            get { return IsComplete ? State.COMPLETE : State.UNCOMPLETE; }
        }

        /// <summary>
        /// The wounded being healed: member uid to unit id to the troops of that unit.
        /// </summary>
        public Dictionary<long, Dictionary<string, AllianceHospitalHealingData>> InjuredTroops = new Dictionary<long, Dictionary<string, AllianceHospitalHealingData>>();

        public long BuildingID
        {
            get { return buildingId; }
        }

        public long AllianceID
        {
            get { return allianceId; }
        }

        public long GetInjuredTroopCount()
        {
            long count = 0;
            foreach (Dictionary<string, AllianceHospitalHealingData> troops in InjuredTroops.Values)
            {
                foreach (AllianceHospitalHealingData healing in troops.Values)
                    count += healing.total;
            }
            return count;
        }

        public int GetInjuredMemberCount()
        {
            return InjuredTroops.Count;
        }

        protected override bool DecodeFields(Hashtable data)
        {
            bool changed = base.DecodeFields(data);
            Hashtable injured = data["injured_troops"] as Hashtable;
            if (injured != null)
            {
                InjuredTroops = ReadInjuredTroops(injured);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// {uid: {unit id: count or {"total": count}}}.
        /// </summary>
        private static Dictionary<long, Dictionary<string, AllianceHospitalHealingData>> ReadInjuredTroops(Hashtable injured)
        {
            Dictionary<long, Dictionary<string, AllianceHospitalHealingData>> result = new Dictionary<long, Dictionary<string, AllianceHospitalHealingData>>();
            foreach (DictionaryEntry member in injured)
            {
                long uid = 0;
                Hashtable units = member.Value as Hashtable;
                if (units == null || !DatabaseTools.UpdateData(member.Key, ref uid))
                    continue;
                Dictionary<string, AllianceHospitalHealingData> troops = new Dictionary<string, AllianceHospitalHealingData>();
                foreach (DictionaryEntry unit in units)
                {
                    AllianceHospitalHealingData healing = new AllianceHospitalHealingData();
                    if (unit.Value is Hashtable)
                        DatabaseTools.UpdateData((Hashtable)unit.Value, "total", ref healing.total);
                    else
                        DatabaseTools.UpdateData(unit.Value, ref healing.total);
                    troops[unit.Key.ToString()] = healing;
                }
                result[uid] = troops;
            }
            return result;
        }
    }

    /// <summary>
    /// The troops of one unit of a member that the hospital heals.
    /// </summary>
    public class AllianceHospitalHealingData
    {
        public long total;
    }

    public class AllianceHospitalDB : AllianceBuildingDB<AllianceHospitalData>
    {
        public AllianceHospitalData GetMyHospitalData()
        {
            return GetMyData();
        }

        public AllianceHospitalData GetMyHospitalDataByBuildingConfigId(long configId)
        {
            return GetMyDataByBuildingConfigId(configId);
        }
    }
}
