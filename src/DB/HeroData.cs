using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A player's hero (table "hero"), keyed by the player's uid: level, spirit (spent on boss
    /// rallies), talent points and the talent page in use, the active skills, what it wears and
    /// the artifacts it carries.
    /// </summary>
    public class HeroData : BaseData
    {
        public long uid;
        public int level;
        public long spirit;
        public int skill_points;
        /// <summary>
        /// The talent page in use, counted from 1.
        /// </summary>
        public long skillGroupId = 1;
        public HeroSkills skills = new HeroSkills();
        public Equipments equipments = new Equipments();
        /// <summary>
        /// Equipped artifacts: slot to artifact id.
        /// </summary>
        public Dictionary<int, long> Artifacts = new Dictionary<int, long>();
        /// <summary>
        /// Equipped limited artifacts: slot to the purchase index they were bought with.
        /// </summary>
        public Dictionary<int, long> ArtifactsLimited = new Dictionary<int, long>();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "level", ref level);
            changed |= DatabaseTools.UpdateData(data, "spirit", ref spirit);
            changed |= DatabaseTools.UpdateData(data, "skill_points", ref skill_points);
            changed |= DatabaseTools.UpdateData(data, "skill_group_id", ref skillGroupId);
            changed |= skills.Decode(data["skills"]);
            changed |= equipments.Decode(data["equipments"]);
            changed |= DatabaseTools.UpdateData(data["artifacts"], Artifacts);
            changed |= DatabaseTools.UpdateData(data["artifacts_limited"], ArtifactsLimited);
            return changed;
        }

        public bool IsArtifactEquiped(long artifactId)
        {
            return Artifacts.ContainsValue(artifactId);
        }

        /// <summary>
        /// Whether the limited artifact bought with purchasedIndex is equipped; -1 asks whether any
        /// limited artifact is.
        /// </summary>
        public bool IsArtifactLimitedEquiped(long purchasedIndex)
        {
            if (purchasedIndex == -1L)
                return ArtifactsLimited.Count > 0;
            return ArtifactsLimited.ContainsValue(purchasedIndex);
        }

        /// <summary>
        /// The purchase index of an equipped limited artifact, -1 when none is equipped.
        /// </summary>
        public long GetEquippedArtifactLimitedBuyIndex()
        {
            foreach (long purchasedIndex in ArtifactsLimited.Values)
                return purchasedIndex;
            return -1L;
        }
    }

    /// <summary>
    /// The active skills of a hero (the "skills" field: skill id to its state). A skill that is
    /// running has a job; one that cooled down has an activeTime no later than now.
    /// </summary>
    public class HeroSkills
    {
        public class Skill
        {
            public long skillId;
            public long jobId;
            /// <summary>
            /// When the skill can be used again, in server seconds.
            /// </summary>
            public long activeTime;
        }

        private Dictionary<long, Skill> _skills = new Dictionary<long, Skill>();

        public Skill GetSkill(long skillId)
        {
            Skill skill;
            _skills.TryGetValue(skillId, out skill);
            return skill;
        }

        public bool Decode(object orgData)
        {
            Hashtable data = orgData as Hashtable;
            if (data == null)
                return false;
            bool changed = false;
            foreach (DictionaryEntry entry in data)
            {
                long skillId = 0;
                Hashtable row = entry.Value as Hashtable;
                if (row == null || !DatabaseTools.UpdateData(entry.Key, ref skillId))
                    continue;
                Skill skill = GetSkill(skillId);
                if (skill == null)
                {
                    skill = new Skill();
                    skill.skillId = skillId;
                    _skills.Add(skillId, skill);
                    changed = true;
                }
                changed |= DatabaseTools.UpdateData(row, "job_id", ref skill.jobId);
                changed |= DatabaseTools.UpdateData(row, "active_time", ref skill.activeTime);
            }
            return changed;
        }
    }

    /// <summary>
    /// What a hero or dragon knight wears (the "equipments" field: slot number to the equipped
    /// item's id in the bag; 0 is an empty slot).
    /// </summary>
    public class Equipments
    {
        private Dictionary<int, long> _slots = new Dictionary<int, long>();

        public long GetSlotEquipID(int slot)
        {
            long itemId;
            _slots.TryGetValue(slot, out itemId);
            return itemId;
        }

        public bool Decode(object orgData)
        {
            return DatabaseTools.UpdateData(orgData, _slots);
        }
    }

    public class HeroDB : BaseDB<HeroData>
    {
        public event Action<long> onDataChanged;
        public event Action<long> onDataUpdated;

        protected override string KeyName
        {
            get { return "uid"; }
        }

        protected override void OnDataUpdated(long id)
        {
            if (onDataUpdated != null)
                onDataUpdated(id);
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(id);
        }
    }
}
