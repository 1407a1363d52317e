using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A player's dragon knight (table "dragon_knight"), keyed by the player's uid: level, looks,
    /// talents, what it wears, its bag limits and its dungeon run (spirit left, deepest floor,
    /// when the run ends).
    /// </summary>
    public class DragonKnightData : BaseData
    {
        /// <summary>
        /// A talent that was switched on: its running job, or when it can be used again.
        /// </summary>
        public class ActiveTalent
        {
            public long TalentId;
            public long JobId;
            public long ActiveTime;
        }

        public class ActiveTalents
        {
            private Dictionary<long, ActiveTalent> _talents = new Dictionary<long, ActiveTalent>();

            public ActiveTalent GetTalent(long talentId)
            {
                ActiveTalent talent;
                _talents.TryGetValue(talentId, out talent);
                return talent;
            }

            public bool Decode(object orgData)
            {
                Hashtable data = orgData as Hashtable;
                if (data == null)
                    return false;
                bool changed = false;
                foreach (DictionaryEntry entry in data)
                {
                    long talentId = 0;
                    Hashtable row = entry.Value as Hashtable;
                    if (row == null || !DatabaseTools.UpdateData(entry.Key, ref talentId))
                        continue;
                    ActiveTalent talent = GetTalent(talentId);
                    if (talent == null)
                    {
                        talent = new ActiveTalent();
                        talent.TalentId = talentId;
                        _talents.Add(talentId, talent);
                        changed = true;
                    }
                    changed |= DatabaseTools.UpdateData(row, "job_id", ref talent.JobId);
                    changed |= DatabaseTools.UpdateData(row, "active_time", ref talent.ActiveTime);
                }
                return changed;
            }
        }

        public long UserId;
        public string Name = string.Empty;
        public int Level;
        public DragonKnightGender Gender = DragonKnightGender.Unknown;
        public long TalentPoint;
        public long Spirit;
        public long MaxDungeonLevel;
        public long CurrentDungeonEndTime;
        /// <summary>
        /// How many items and how much weight the dungeon bag takes.
        /// </summary>
        public long BagAmount;
        public long Capacity;
        public bool IsInDungeon;
        public Equipments equipments = new Equipments();
        public ActiveTalents activeTalents = new ActiveTalents();
        /// <summary>
        /// The knight's own bonuses: property id to value.
        /// </summary>
        public Dictionary<string, float> benefits = new Dictionary<string, float>();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref UserId);
            changed |= DatabaseTools.UpdateData(data, "name", ref Name);
            changed |= DatabaseTools.UpdateData(data, "level", ref Level);
            int gender = (int)Gender;
            if (DatabaseTools.UpdateData(data, "gender", ref gender))
            {
                Gender = (DragonKnightGender)gender;
                changed = true;
            }
            changed |= DatabaseTools.UpdateData(data, "talent_point", ref TalentPoint);
            changed |= DatabaseTools.UpdateData(data, "spirit", ref Spirit);
            changed |= DatabaseTools.UpdateData(data, "max_dungeon_level", ref MaxDungeonLevel);
            changed |= DatabaseTools.UpdateData(data, "dungeon_end_time", ref CurrentDungeonEndTime);
            changed |= DatabaseTools.UpdateData(data, "bag_amount", ref BagAmount);
            changed |= DatabaseTools.UpdateData(data, "capacity", ref Capacity);
            changed |= DatabaseTools.UpdateData(data, "in_dungeon", ref IsInDungeon);
            changed |= equipments.Decode(data["equipments"]);
            changed |= activeTalents.Decode(data["active_talents"]);
            changed |= UpdateBenefits(data["benefits"] as Hashtable);
            return changed;
        }

        /// <summary>
        /// baseValue plus the knight's own bonus to the base property propertyKey, through the
        /// player's bonuses of the calculation calcID.
        /// </summary>
        public int GetFinalData(string propertyKey, int baseValue, string calcID)
        {
            float own;
            benefits.TryGetValue(propertyKey, out own);
            return (int)ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseValue + own, calcID);
        }

        private bool UpdateBenefits(Hashtable data)
        {
            if (data == null)
                return false;
            bool changed = false;
            foreach (DictionaryEntry entry in data)
            {
                string key = entry.Key.ToString();
                float value;
                benefits.TryGetValue(key, out value);
                if (DatabaseTools.UpdateData(entry.Value, ref value) || !benefits.ContainsKey(key))
                {
                    benefits[key] = value;
                    changed = true;
                }
            }
            return changed;
        }
    }

    /// <summary>
    /// The dragon knights of the player and of players met (in fights, on the map). Each event
    /// gets the row that was added or changed.
    /// </summary>
    public class DragonKnightDB : BaseDB<DragonKnightData>
    {
        public event Action<DragonKnightData> onDataChanged;
        public event Action<DragonKnightData> onDataUpdate;
        public event Action<DragonKnightData> onDataCreate;

        protected override string KeyName
        {
            get { return "uid"; }
        }

        /// <summary>
        /// The dragon knight of uid; 0 (the default) is the player's own.
        /// </summary>
        public DragonKnightData GetDragonKnightData(long uid = 0)
        {
            return Get(uid != 0 ? uid : PlayerData.inst.uid);
        }

        protected override void OnDataCreated(long id)
        {
            if (onDataCreate != null)
                onDataCreate(Get(id));
        }

        protected override void OnDataUpdated(long id)
        {
            if (onDataUpdate != null)
                onDataUpdate(Get(id));
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(Get(id));
        }
    }
}
