using System;
using System.Collections;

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

        /// <summary>
        /// orgDatas: the rows (or ids) of the quests that are gone.
        /// </summary>
        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                long questId = 0;
                Hashtable row = rows[i] as Hashtable;
                if (row != null ? !DatabaseTools.UpdateData(row, KeyName, ref questId) : !DatabaseTools.UpdateData(rows[i], ref questId))
                    continue;
                QuestData2 quest = Get(questId);
                if (quest == null || !quest.CheckUpdateTime(updateTime))
                    continue;
                _datas.Remove(questId);
                if (onDataRemoved != null)
                    onDataRemoved(questId);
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
