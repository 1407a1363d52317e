/*
 * Holds one diplomacy relation between an alliance and an opposite alliance, decoded from a server
 * hashtable, with the status read as bit flags. Decode fills the three fields after
 * CheckAndResetUpdateTime accepts the update time. The static helpers read only the id fields, so
 * callers can find where a record belongs before decoding it.
 */
using System.Collections;

namespace DB
{
    public class AllianceDiplomacyData : BaseData
    {
        public struct Params
        {
            public const string KEY = "alliance_diplomacy";
            public const string ALLIANCE_DIPLOMACY_ALLIANCE_ID = "alliance_id";
            public const string ALLIANCE_DIPLOMACY_OPPOSITE_ALLIANCE_ID = "opposite_alliance_id";
            public const string ALLIANCE_DIPLOMACY_STATUS = "status";
        }

        /// <summary>
        /// Each value is a distinct bit, so a status can combine several. For example, 5 sets
        /// friends (1) and invite (4).
        /// </summary>
        public enum Status
        {
            friends = 1,
            enemy = 2,
            invite = 4,
            invited = 8
        }

        private long _allianceId;
        private long _oppAllianceId;
        private long _status;
        
        public AllianceDiplomacyData() { }

        public long allianceId { get { return this._allianceId; } }
        public long oppAllianceId { get { return this._oppAllianceId; } }
        public long status { get { return this._status; } }
        /// <summary>
        /// The is* properties test one bit each. With _status 10, isEnemy and isInvited are true
        /// and the others false.
        /// </summary>
        public bool isFriends { get { return (_status & (long)Status.friends) > 0; } }
        public bool isEnemy { get { return (_status & (long)Status.enemy) > 0; } }
        public bool isInvite { get { return (_status & (long)Status.invite) > 0; } }
        public bool isInvited { get { return (_status & (long)Status.invited) > 0; } }

        
        public bool Decode(object orgData, long updateTime)
        {
            // The time check comes before the null and type checks, so it runs even when the
            // payload is then rejected.
            if (!CheckAndResetUpdateTime(updateTime))
                return false;
            if (orgData == null)
                return false;

            Hashtable hash = orgData as Hashtable;
            if (hash == null)
                return false;

            // The non-short-circuiting |= makes all three UpdateData calls run. The result is true
            // if any of them returned true.
            bool dirty = false;
            dirty |= DatabaseTools.UpdateData(hash, Params.ALLIANCE_DIPLOMACY_ALLIANCE_ID, ref _allianceId);
            dirty |= DatabaseTools.UpdateData(hash, Params.ALLIANCE_DIPLOMACY_OPPOSITE_ALLIANCE_ID, ref _oppAllianceId);
            dirty |= DatabaseTools.UpdateData(hash, Params.ALLIANCE_DIPLOMACY_STATUS, ref _status);
            return dirty;
        }

        /// <summary>
        /// Returns 0 for null input. If the value does not parse as a long, TryParse leaves id at
        /// 0.
        /// </summary>
        public static long GetAllianceID(object orgData)
        {
            if (orgData == null)
            {
                return 0;
            }

            Hashtable hash = orgData as Hashtable;
            long id = 0;
            long.TryParse(hash[Params.ALLIANCE_DIPLOMACY_ALLIANCE_ID].ToString(), out id);

            return id;
        }

        /// <summary>
        /// Same parse as GetAllianceID but on opposite_alliance_id. Its result is the key used by
        /// the container.
        /// </summary>
        public static long GetOppAllianceID(object orgData)
        {
            if (orgData == null)
            {
                return 0;
            }

            Hashtable hash = orgData as Hashtable;
            long id = 0;
            long.TryParse(hash[Params.ALLIANCE_DIPLOMACY_OPPOSITE_ALLIANCE_ID].ToString(), out id);

            return id;
        }
    }
}
