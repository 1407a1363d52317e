using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A lord talent the player has learned (table "talent"), keyed by the talent's config id (one
    /// level of a talent tree node), with the talent pages (skill_group_ids, from 1) it is learned
    /// on.
    /// </summary>
    public class TalentData : BaseData
    {
        public long TalentId;
        public List<long> GroupIds = new List<long>();

        public bool InCurrentGroup(long skillGroupId)
        {
            return GroupIds.Contains(skillGroupId);
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = DatabaseTools.UpdateData(data, "talent_id", ref TalentId);
            ArrayList groups;
            if (DatabaseTools.CheckAndParseOrgData(data["skill_group_ids"], out groups))
            {
                List<long> groupIds = new List<long>();
                for (int i = 0; i < groups.Count; i++)
                {
                    long groupId = 0;
                    DatabaseTools.UpdateData(groups[i], ref groupId);
                    groupIds.Add(groupId);
                }
                changed |= !IsSame(groupIds, GroupIds);
                GroupIds = groupIds;
            }
            return changed;
        }

        private static bool IsSame(List<long> a, List<long> b)
        {
            if (a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The player's learned lord talents. Each event gets the id of the talent that was added,
    /// changed or removed (unlearned by a reset).
    /// </summary>
    public class TalentDB : BaseDB<TalentData>
    {
        public event Action<long> onDataChanged;
        public event Action<long> onDataRemoved;

        protected override string KeyName
        {
            get { return "talent_id"; }
        }

        protected override void OnDataRemoved(long id, TalentData data)
        {
            if (onDataRemoved != null)
                onDataRemoved(id);
        }

        /// <summary>
        /// True when the talent is learned on the talent page in use.
        /// </summary>
        public bool IsInCurrentGroup(long talentId)
        {
            TalentData data = Get(talentId);
            return data != null && data.InCurrentGroup(PlayerData.inst.heroData.skillGroupId);
        }

        /// <summary>
        /// True when, on the talent page in use, the talent's tree node is learned to at least the
        /// talent's level.
        /// </summary>
        public bool IsTalentOwned(long talentId)
        {
            PlayerTalentInfo info = ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(talentId);
            if (info == null)
                return IsInCurrentGroup(talentId);
            PlayerTalentInfo current = ConfigManager.inst.DB_PlayerTalent.GetCurrentLevelTalentByTalentTreeId(info.talentTreeInternalId);
            return current != null && current.level >= info.level;
        }

        /// <summary>
        /// The talent points spent in one tree (from 1) on the talent page in use: the level of each
        /// learned node of the tree.
        /// </summary>
        public int GetTalentTreeTalentCount(int tree)
        {
            Dictionary<long, int> levels = new Dictionary<long, int>();
            long groupId = PlayerData.inst.heroData.skillGroupId;
            foreach (TalentData data in _datas.Values)
            {
                if (!data.InCurrentGroup(groupId))
                    continue;
                PlayerTalentInfo info = ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(data.TalentId);
                if (info == null)
                    continue;
                TalentTreeInfo node = ConfigManager.inst.DB_TalentTree.GetTalentTreeInfo(info.talentTreeInternalId);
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

        /// <summary>
        /// A reset is possible once any talent is learned on the talent page in use.
        /// </summary>
        public bool CanReset()
        {
            long groupId = PlayerData.inst.heroData.skillGroupId;
            foreach (TalentData data in _datas.Values)
            {
                if (data.InCurrentGroup(groupId))
                    return true;
            }
            return false;
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(id);
        }
    }
}
