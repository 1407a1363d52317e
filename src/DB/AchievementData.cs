using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's current star of an achievement group (table "achievement"), keyed by the
    /// achievement's config id: its progress toward the star's goal and its state.
    /// </summary>
    public class AchievementData : BaseData
    {
        public const int STATE_IN_PROGRESS = 0;
        public const int STATE_DONE = 1;
        public const int STATE_CLAIMED = 2;

        public long AchievementId;
        public long Progress;
        public int State;
        private BasePresent _present;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "achievement_id", ref AchievementId);
            changed |= DatabaseTools.UpdateData(data, "progress", ref Progress);
            changed |= DatabaseTools.UpdateData(data, "status", ref State);
            return changed;
        }

        public AchievementInfo Info
        {
            get { return ConfigManager.inst.DB_Achievement.GetData(AchievementId); }
        }

        public long GroupId
        {
            get { return Info.GroupID; }
        }

        public bool IsClaim
        {
            get { return State == STATE_CLAIMED; }
        }

        public int MaxStarCount
        {
            get { return ConfigManager.inst.DB_Achievement.GetGroup(GroupId).Count; }
        }

        /// <summary>
        /// The stars lit: those below this one, and this one once its goal is reached.
        /// </summary>
        public int CurrentStarCount
        {
            get { return Info.Star - 1 + (State == STATE_IN_PROGRESS ? 0 : 1); }
        }

        /// <summary>
        /// The list shows achievements to claim first, then those in progress, then the claimed.
        /// </summary>
        public int GetAchievementPriority(int state)
        {
            switch (state)
            {
                case STATE_DONE:
                    return 0;
                case STATE_IN_PROGRESS:
                    return 1;
                default:
                    return 2;
            }
        }

        public BasePresent Present
        {
            get
            {
                if (_present == null)
                    _present = new BasePresent(Math.Max(1, Info.Value), () => Progress);
                return _present;
            }
        }
    }
}
