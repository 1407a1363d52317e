using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A dragon knight's run through the dungeon (table "dragon_knight_dungeon"), keyed by the
    /// player's uid: the floor reached, the job that ends a forced quit, the items in the satchel
    /// and those found but not yet taken, and the skills set for the run.
    /// </summary>
    public class DragonKnightDungeonData : BaseData
    {
        /// <summary>
        /// A stack of one item.
        /// </summary>
        public class BagInfo
        {
            public long itemId;
            public int count;
        }

        /// <summary>
        /// The talent skills set for the run, by slot number (from 1).
        /// </summary>
        public class SkillAssignment
        {
            public Dictionary<int, long> talentSkills = new Dictionary<int, long>();

            public bool Decode(object orgData)
            {
                Hashtable data = orgData as Hashtable;
                if (data == null)
                    return false;
                Dictionary<int, long> skills = new Dictionary<int, long>();
                foreach (DictionaryEntry entry in data)
                {
                    int slot = 0;
                    long talentId = 0;
                    if (DatabaseTools.UpdateData(entry.Key, ref slot) && DatabaseTools.UpdateData(entry.Value, ref talentId))
                        skills[slot] = talentId;
                }
                if (skills.Count == talentSkills.Count && SameSkills(skills))
                    return false;
                talentSkills = skills;
                return true;
            }

            private bool SameSkills(Dictionary<int, long> skills)
            {
                foreach (KeyValuePair<int, long> pair in skills)
                {
                    long talentId;
                    if (!talentSkills.TryGetValue(pair.Key, out talentId) || talentId != pair.Value)
                        return false;
                }
                return true;
            }
        }

        public long uid;
        public int CurrentLevel;
        public long ForceQuitJobId;
        /// <summary>
        /// The satchel and the items found but not yet taken, by item id.
        /// </summary>
        public Dictionary<long, BagInfo> BagData = new Dictionary<long, BagInfo>();
        public Dictionary<long, BagInfo> TemporaryItems = new Dictionary<long, BagInfo>();
        public SkillAssignment AssignedSkill = new SkillAssignment();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "level", ref CurrentLevel);
            changed |= DatabaseTools.UpdateData(data, "force_quit_job_id", ref ForceQuitJobId);
            changed |= UpdateBag(data["bag"], BagData);
            changed |= UpdateBag(data["temp_bag"], TemporaryItems);
            changed |= AssignedSkill.Decode(data["skill"]);
            return changed;
        }

        /// <summary>
        /// How many stacks the satchel holds.
        /// </summary>
        public int CurrentBagCount
        {
            get { return BagData.Count; }
        }

        /// <summary>
        /// The weight of all the satchel holds.
        /// </summary>
        public long CurrentBagCapacity
        {
            get
            {
                long weight = 0;
                foreach (BagInfo bagInfo in BagData.Values)
                {
                    ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(bagInfo.itemId);
                    if (itemInfo != null)
                        weight += (long)itemInfo.DungeonWeight * bagInfo.count;
                }
                return weight;
            }
        }

        public bool IsSkillAssigned(long talentId)
        {
            return AssignedSkill.talentSkills.ContainsValue(talentId);
        }

        /// <summary>
        /// orgData: item id to count, the whole bag; stacks not named are gone.
        /// </summary>
        private static bool UpdateBag(object orgData, Dictionary<long, BagInfo> bag)
        {
            Hashtable data = orgData as Hashtable;
            if (data == null)
                return false;
            bool changed = false;
            List<long> kept = new List<long>();
            foreach (DictionaryEntry entry in data)
            {
                long itemId = 0;
                int count = 0;
                if (!DatabaseTools.UpdateData(entry.Key, ref itemId) || !DatabaseTools.UpdateData(entry.Value, ref count) || count <= 0)
                    continue;
                kept.Add(itemId);
                BagInfo bagInfo;
                if (!bag.TryGetValue(itemId, out bagInfo))
                {
                    bagInfo = new BagInfo();
                    bagInfo.itemId = itemId;
                    bag.Add(itemId, bagInfo);
                    changed = true;
                }
                if (bagInfo.count != count)
                {
                    bagInfo.count = count;
                    changed = true;
                }
            }
            List<long> gone = new List<long>();
            foreach (long itemId in bag.Keys)
            {
                if (!kept.Contains(itemId))
                    gone.Add(itemId);
            }
            for (int i = 0; i < gone.Count; i++)
            {
                // A stack held by a renderer shows 0 once it is gone.
                bag[gone[i]].count = 0;
                bag.Remove(gone[i]);
                changed = true;
            }
            return changed;
        }
    }

    /// <summary>
    /// The dungeon runs of dragon knights. Each event gets the run that was added, changed or
    /// removed.
    /// </summary>
    public class DragonKnightDungeonDB : BaseDB<DragonKnightDungeonData>
    {
        public event Action<DragonKnightDungeonData> onDataChanged;
        public event Action<DragonKnightDungeonData> onDataUpdate;
        public event Action<DragonKnightDungeonData> onDataCreate;
        public event Action<DragonKnightDungeonData> onDataRemove;

        protected override string KeyName
        {
            get { return "uid"; }
        }

        /// <summary>
        /// The dungeon run of uid's dragon knight; 0 (the default) is the player's own.
        /// </summary>
        public DragonKnightDungeonData GetDragonKnightDungeonData(long uid = 0)
        {
            return Get(uid != 0 ? uid : PlayerData.inst.uid);
        }

        protected override void OnDataRemoved(long id, DragonKnightDungeonData data)
        {
            if (onDataRemove != null)
                onDataRemove(data);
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
