using System;

namespace DB
{
    /// <summary>
    /// An alliance's portal on the map (table "alliance_portal"), where alliance bosses are
    /// summoned.
    /// </summary>
    public class AlliancePortalData : AllianceBuildingData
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
        /// Whether the alliance can summon its boss at the portal now.
        /// </summary>
        public enum BossSummonState
        {
            CAN_ACTIVATE,
            COOLING_DOWN,
            ACTIVATED,
        }

        public long PortalId
        {
            get { return buildingId; }
        }

        public long AllianceId
        {
            get { return allianceId; }
        }

        /// <summary>
        /// The kingdom the portal stands in.
        /// </summary>
        public long WorldId
        {
            get { return Location.K; }
        }
    }

    public class AlliancePortalDB : AllianceBuildingDB<AlliancePortalData>
    {
        /// <summary>
        /// The player's alliance's portal, or null.
        /// </summary>
        public AlliancePortalData GetAlliancePortalData()
        {
            return GetMyData();
        }
    }
}
