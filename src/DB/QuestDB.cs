using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The player's quests, keyed by quest id. Each event gets the id of the quest that was
    /// added, changed or removed (claimed).
    /// </summary>
    public class QuestDB : BaseDB<QuestData2>
    {
        public event Action<long> onDataChanged;
        public event Action<long> onDataUpdated;
        public event Action<long> onDataRemoved;

        protected override string KeyName
        {
            get { return "quest_id"; }
        }

        protected override void OnDataRemoved(long id, QuestData2 data)
        {
            if (onDataRemoved != null)
                onDataRemoved(id);
        }

        /// <summary>
        /// The quests of the quest groups (the advanced tutorial), in quest id order.
        /// </summary>
        public List<QuestData2> GroupQuests
        {
            get { return QuestsWhere(delegate (QuestInfo info) { return info.groupId > 0; }); }
        }

        /// <summary>
        /// The quests whose config matches, in quest id order.
        /// </summary>
        private List<QuestData2> QuestsWhere(Predicate<QuestInfo> match)
        {
            List<QuestData2> list = new List<QuestData2>();
            foreach (QuestData2 quest in _datas.Values)
            {
                QuestInfo info = quest.Info;
                if (info != null && match(info))
                    list.Add(quest);
            }
            list.Sort(delegate (QuestData2 a, QuestData2 b) { return a.QuestID.CompareTo(b.QuestID); });
            return list;
        }

        public int GroupQuestCompleteCount()
        {
            List<QuestData2> quests = GroupQuests;
            int count = 0;
            for (int i = 0; i < quests.Count; i++)
            {
                if (quests[i].Status == 1)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// True when there are group quests and all are done.
        /// </summary>
        public bool IsGroupQuestsComplete()
        {
            List<QuestData2> quests = GroupQuests;
            return quests.Count > 0 && GroupQuestCompleteCount() == quests.Count;
        }

        /// <summary>
        /// The first group quest not yet done, or null.
        /// </summary>
        public QuestData2 FirstUnCompleteGroupQuest
        {
            get
            {
                List<QuestData2> quests = GroupQuests;
                for (int i = 0; i < quests.Count; i++)
                {
                    if (quests[i].Status != 1)
                        return quests[i];
                }
                return null;
            }
        }

        /// <summary>
        /// The daily quests (category "daily"), in quest id order.
        /// </summary>
        public List<QuestData2> DailyQuests
        {
            get { return QuestsWhere(delegate (QuestInfo info) { return info.Category == ServerConst.str_quest_json_key_daily_quest; }); }
        }

        /// <summary>
        /// The quests outside the groups and the daily ones: done ones first, then by config
        /// priority, then by id.
        /// </summary>
        private List<QuestData2> EmpireQuests()
        {
            List<QuestData2> list = QuestsWhere(delegate (QuestInfo info) { return info.groupId <= 0 && info.Category != ServerConst.str_quest_json_key_daily_quest; });
            list.Sort(delegate (QuestData2 a, QuestData2 b)
            {
                if (a.Status != b.Status)
                    return a.Status == 1 ? -1 : (b.Status == 1 ? 1 : 0);
                int priority = a.Info.Priority.CompareTo(b.Info.Priority);
                return priority != 0 ? priority : a.QuestID.CompareTo(b.QuestID);
            });
            return list;
        }

        /// <summary>
        /// The quest shown on top of the quest list, or null when there is none.
        /// </summary>
        public QuestData2 RecommendQuest
        {
            get
            {
                List<QuestData2> quests = EmpireQuests();
                return quests.Count > 0 ? quests[0] : null;
            }
        }

        /// <summary>
        /// The quests listed under the recommended one.
        /// </summary>
        public List<QuestData2> CommonQuests
        {
            get
            {
                List<QuestData2> quests = EmpireQuests();
                if (quests.Count > 0)
                    quests.RemoveAt(0);
                return quests;
            }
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
