using System;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The player's achievements, keyed by achievement id. Each event gets the id of the
    /// achievement that was added, changed or removed.
    /// </summary>
    public class AchievementDB : BaseDB<AchievementData>
    {
        public event Action<long> onDataCreated;
        public event Action<long> onDataChanged;
        public event Action<long> onDataRemove;

        protected override string KeyName
        {
            get { return "achievement_id"; }
        }

        /// <summary>
        /// Every achievement, in id order.
        /// </summary>
        public List<AchievementData> GetTotalDatas()
        {
            List<AchievementData> list = new List<AchievementData>(_datas.Values);
            list.Sort((a, b) => a.AchievementId.CompareTo(b.AchievementId));
            return list;
        }

        protected override void OnDataCreated(long id)
        {
            if (onDataCreated != null)
                onDataCreated(id);
        }

        protected override void OnDataUpdated(long id)
        {
            if (onDataChanged != null)
                onDataChanged(id);
        }
    }
}
