using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A member's part in the alliance celebration (table "user_alliance_celebration"): the
    /// member's own points and the step chests already claimed (step indexes).
    /// </summary>
    public class UserAllianceCelebrationData : BaseData
    {
        public long uid;
        public long allianceId;
        public long Point;
        public List<int> ClaimedChest = new List<int>();

        public long AllianceId
        {
            get { return allianceId; }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "point", ref Point);
            ArrayList claimed;
            if (DatabaseTools.CheckAndParseOrgData(data["claimed_chest"], out claimed))
            {
                ClaimedChest.Clear();
                for (int i = 0; i < claimed.Count; i++)
                {
                    int index = 0;
                    DatabaseTools.UpdateData(claimed[i], ref index);
                    ClaimedChest.Add(index);
                }
                changed = true;
            }
            return changed;
        }
    }

    /// <summary>
    /// One row per player, for the alliance the player is in.
    /// </summary>
    public class UserAllianceCelebrationDB : BaseDB<UserAllianceCelebrationData>
    {
        public event System.Action<UserAllianceCelebrationData> onDataChanged;

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(Get(id));
        }

        protected override string KeyName
        {
            get { return "uid"; }
        }

        /// <summary>
        /// Null when the player's row is for another alliance.
        /// </summary>
        public UserAllianceCelebrationData Get(long uid, long allianceId)
        {
            UserAllianceCelebrationData data = Get(uid);
            return data != null && data.allianceId == allianceId ? data : null;
        }
    }
}
