using System;

namespace DB
{
    /// <summary>
    /// An alliance's super mine on the map (table "alliance_super_mine").
    /// </summary>
    public class AllianceSuperMineData : AllianceBuildingData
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
        /// The resources left in the mine, the per second speed of the march gathering there and
        /// when that march began (0 when none gathers).
        /// </summary>
        public long Resources;
        public double GatherSpeed;
        public long GatherStartTime;

        public long SuperMineId
        {
            get { return buildingId; }
        }

        protected override bool DecodeFields(System.Collections.Hashtable data)
        {
            bool changed = base.DecodeFields(data);
            changed |= DatabaseTools.UpdateData(data, "resources", ref Resources);
            changed |= DatabaseTools.UpdateData(data, "gather_speed", ref GatherSpeed);
            changed |= DatabaseTools.UpdateData(data, "gather_start_time", ref GatherStartTime);
            return changed;
        }

        public long AllianceId
        {
            get { return allianceId; }
        }

        /// <summary>
        /// The march gathering in the mine; 0 when none is.
        /// </summary>
        public long CurrentTroopId
        {
            get
            {
                foreach (long marchId in Troops.Values)
                    return marchId;
                return 0;
            }
        }
    }

    public class AllianceSuperMineDB : AllianceBuildingDB<AllianceSuperMineData>
    {
    }
}
