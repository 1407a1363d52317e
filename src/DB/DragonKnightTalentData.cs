using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A talent the dragon knight has learned (table "dragon_knight_talent"), keyed by the talent's
    /// config id (one level of a talent tree node).
    /// </summary>
    public class DragonKnightTalentData : BaseData
    {
        public long TalentId;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            return DatabaseTools.UpdateData(data, "talent_id", ref TalentId);
        }
    }

    /// <summary>
    /// The dragon knight's learned talents. Each event gets the id of the talent that was added,
    /// changed or removed (unlearned by a reset).
    /// </summary>
    public class DragonKnightTalentDB : BaseDB<DragonKnightTalentData>
    {
        public event Action<long> onDataChanged;
        public event Action<long> onDataRemoved;

        protected override string KeyName
        {
            get { return "talent_id"; }
        }

        public Dictionary<long, DragonKnightTalentData> Datas
        {
            get { return _datas; }
        }

        protected override void OnDataRemoved(long id, DragonKnightTalentData data)
        {
            if (onDataRemoved != null)
                onDataRemoved(id);
        }

        /// <summary>
        /// True when the talent's tree node is learned to at least the talent's level.
        /// </summary>
        public bool IsTalentOwned(long talentId)
        {
            DragonKnightTalentInfo info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(talentId);
            if (info == null)
                return Get(talentId) != null;
            DragonKnightTalentInfo current = ConfigManager.inst.DB_DragonKnightTalent.GetCurrentLevelTalentByTalentTreeId(info.talentTreeInternalId);
            return current != null && current.level >= info.level;
        }

        /// <summary>
        /// The talent points spent in one tree (from 1): the level of each learned node of the tree.
        /// </summary>
        public int GetTalentTreeTalentCount(int tree)
        {
            Dictionary<long, int> levels = new Dictionary<long, int>();
            foreach (DragonKnightTalentData data in _datas.Values)
            {
                DragonKnightTalentInfo info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(data.TalentId);
                if (info == null)
                    continue;
                DragonKnightTalentTreeInfo node = ConfigManager.inst.DB_DragonKnightTalentTree.GetTalentTreeInfo(info.talentTreeInternalId);
                if (node == null || node.tree != tree)
                    continue;
                int level;
                if (!levels.TryGetValue(info.talentTreeInternalId, out level) || info.level > level)
                    levels[info.talentTreeInternalId] = info.level;
            }
            int count = 0;
            foreach (int level in levels.Values)
                count += level;
            return count;
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(id);
        }
    }
}
