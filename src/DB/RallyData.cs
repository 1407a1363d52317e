using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A rally (table "rally"), keyed by rallyId: who gathers it and against whom, its kind
    /// (against players, a boss or a portal monster; plain or mega), where its target stands and
    /// the marches that joined it.
    /// </summary>
    public class RallyData : BaseData
    {
        public enum RallyType
        {
            TYPE_RALLY_PVP,
            TYPE_RALLY_GVE,
            TYPE_RALLY_RAB
        }

        public enum RallySubType
        {
            TYPE_RALLY_NORMAL,
            TYPE_RALLY_SUPER
        }

        public long rallyId;
        public RallyType type;
        public RallySubType subtype;
        public long ownerUid;
        public long ownerAllianceId;
        public long targetUid;
        public long targetAllianceId;
        public long targetCityId;
        /// <summary>
        /// The boss a boss or portal monster rally attacks; 0 otherwise.
        /// </summary>
        public long bossId;
        /// <summary>
        /// The fortress a rally on a fortress attacks; 0 otherwise.
        /// </summary>
        public long fortressId;
        public Coordinate location;
        /// <summary>
        /// True for a rally of the alliance war, fought with the alliance war troops.
        /// </summary>
        public bool IsAcRally;
        /// <summary>
        /// The ids of the marches that joined the rally.
        /// </summary>
        public List<long> marches = new List<long>();
        /// <summary>
        /// How many marches and troops the rally takes, and how many troops it holds now.
        /// </summary>
        public long maxSlot;
        public long maxTroops;
        public long troopsCount;
        /// <summary>
        /// The rally gathers from startTime to waitEndTime, then sets out (server seconds).
        /// </summary>
        public long startTime;
        public long waitEndTime;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "rally_id", ref rallyId);
            changed |= UpdateEnum(data, "type", ref type);
            changed |= UpdateEnum(data, "subtype", ref subtype);
            changed |= DatabaseTools.UpdateData(data, "owner_uid", ref ownerUid);
            changed |= DatabaseTools.UpdateData(data, "owner_alliance_id", ref ownerAllianceId);
            changed |= DatabaseTools.UpdateData(data, "target_uid", ref targetUid);
            changed |= DatabaseTools.UpdateData(data, "target_alliance_id", ref targetAllianceId);
            changed |= DatabaseTools.UpdateData(data, "target_city_id", ref targetCityId);
            changed |= DatabaseTools.UpdateData(data, "boss_id", ref bossId);
            changed |= DatabaseTools.UpdateData(data, "fortress_id", ref fortressId);
            changed |= DatabaseTools.UpdateData(data, "k", ref location.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref location.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref location.Y);
            changed |= DatabaseTools.UpdateData(data, "is_ac", ref IsAcRally);
            changed |= DatabaseTools.UpdateData(data, "max_slot", ref maxSlot);
            changed |= DatabaseTools.UpdateData(data, "max_troops", ref maxTroops);
            changed |= DatabaseTools.UpdateData(data, "troops_count", ref troopsCount);
            changed |= DatabaseTools.UpdateData(data, "start_time", ref startTime);
            changed |= DatabaseTools.UpdateData(data, "wait_end_time", ref waitEndTime);
            changed |= UpdateMarches(data["marches"] as ArrayList);
            return changed;
        }

        public bool IsSuperRally()
        {
            return subtype == RallySubType.TYPE_RALLY_SUPER;
        }

        /// <summary>
        /// True when the rally's target is a wonder or one of its towers.
        /// </summary>
        public bool IsWonderRally()
        {
            return WonderUtils.IsWonder(location) || WonderUtils.IsWonderTower(location);
        }

        /// <summary>
        /// True when one of the rally's marches is the player's.
        /// </summary>
        public bool isJoined
        {
            get
            {
                long uid = GameEngine.Instance.PlayerData.uid;
                for (int i = 0; i < marches.Count; i++)
                {
                    MarchData march = DBManager.inst.DB_March.Get(marches[i]);
                    if (march != null && march.ownerUid == uid)
                        return true;
                }
                return false;
            }
        }

        private bool UpdateMarches(ArrayList list)
        {
            if (list == null)
                return false;
            List<long> marchIds = new List<long>();
            for (int i = 0; i < list.Count; i++)
            {
                long marchId = 0;
                if (DatabaseTools.UpdateData(list[i], ref marchId))
                    marchIds.Add(marchId);
            }
            if (marchIds.Count == marches.Count && marchIds.TrueForAll(marches.Contains))
                return false;
            marches = marchIds;
            return true;
        }

        /// <summary>
        /// Reads an enum sent by its value's name or number; a missing or unknown value leaves the
        /// field as it was.
        /// </summary>
        private static bool UpdateEnum<T>(Hashtable data, string key, ref T field) where T : struct
        {
            if (data[key] == null)
                return false;
            string name = data[key].ToString();
            int number;
            object value;
            if (int.TryParse(name, out number))
                value = Enum.ToObject(typeof(T), number);
            else if (Enum.IsDefined(typeof(T), name))
                value = Enum.Parse(typeof(T), name);
            else
                return false;
            if (!Enum.IsDefined(typeof(T), value) || value.Equals(field))
                return false;
            field = (T)value;
            return true;
        }
    }

    /// <summary>
    /// The rallies the player can see, keyed by rallyId. onRallyDataChanged gets the id of a rally
    /// that was added or changed, onRallyTargetDataRemove the id of one that is gone.
    /// </summary>
    public class RallyDB : BaseDB<RallyData>
    {
        public event Action<long> onRallyDataChanged;
        public event Action<long> onRallyTargetDataRemove;

        protected override string KeyName
        {
            get { return "rally_id"; }
        }

        /// <summary>
        /// Applies rows that came without a time of their own, as at the newest time the player's
        /// data was loaded with.
        /// </summary>
        public void Update(object orgDatas)
        {
            UpdateDatas(orgDatas, DBManager.inst.LastServerTime);
        }

        protected override void OnDataRemoved(long id, RallyData data)
        {
            if (onRallyTargetDataRemove != null)
                onRallyTargetDataRemove(id);
        }

        /// <summary>
        /// The rallies of the alliance war (isAcRally) or the others.
        /// </summary>
        public List<RallyData> GetAllRallyes(bool isAcRally)
        {
            List<RallyData> result = new List<RallyData>();
            foreach (RallyData rally in _datas.Values)
            {
                if (rally.IsAcRally == isAcRally)
                    result.Add(rally);
            }
            return result;
        }

        protected override void OnDataChanged(long id)
        {
            if (onRallyDataChanged != null)
                onRallyDataChanged(id);
        }
    }
}
