using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// An alliance quest the player holds: which quest, its state and, once started, when it began
    /// and ends (server seconds).
    /// </summary>
    public class TimerQuestData : BaseData
    {
        public enum QuestStatus
        {
            STATUS_INACTIVE,
            STATUS_ACTIVE,
            STATUS_COMPLETED,
            STATUS_COLLECTED
        }

        public long QuestId;
        public QuestStatus Status;
        public long StartTime;
        public long EndTime;
        public long JobId;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, ServerConst.str_quest_param_quest_id, ref QuestId);
            int status = (int)Status;
            if (DatabaseTools.UpdateData(data, ServerConst.str_quest_param_status, ref status))
            {
                Status = (QuestStatus)status;
                changed = true;
            }
            changed |= DatabaseTools.UpdateData(data, ServerConst.str_quest_param_start_time, ref StartTime);
            changed |= DatabaseTools.UpdateData(data, ServerConst.str_quest_param_end_time, ref EndTime);
            changed |= DatabaseTools.UpdateData(data, ServerConst.str_quest_param_job_id, ref JobId);
            return changed;
        }

        /// <summary>
        /// Seconds until the quest ends; 0 when it is not running.
        /// </summary>
        public long LeftTime()
        {
            long left = EndTime - NetServerTime.inst.ServerTimestamp;
            return Status == QuestStatus.STATUS_ACTIVE && left > 0 ? left : 0;
        }
    }

    /// <summary>
    /// The player's alliance quests, kept on the client: the server's list (Quest:loadAllianceQuest)
    /// and rows the client makes itself for a quest id.
    /// </summary>
    public class TimerQuestDB : BaseDB<TimerQuestData>
    {
        public event Action<long> onDataChanged;

        protected override string KeyName
        {
            get { return ServerConst.str_quest_param_quest_id; }
        }

        /// <summary>
        /// Adds (or updates) the row of questId with the status, on the client only.
        /// </summary>
        public void CreateFakeData(long questId, TimerQuestData.QuestStatus status)
        {
            Hashtable row = new Hashtable();
            row[ServerConst.str_quest_param_quest_id] = questId;
            row[ServerConst.str_quest_param_status] = (int)status;
            UpdateDatas(new ArrayList { row }, NetServerTime.inst.ServerTimestamp);
        }

        /// <summary>
        /// The rows in quest id order.
        /// </summary>
        public System.Collections.Generic.List<TimerQuestData> GetQuests()
        {
            System.Collections.Generic.List<TimerQuestData> list = new System.Collections.Generic.List<TimerQuestData>(_datas.Values);
            list.Sort((a, b) => a.QuestId.CompareTo(b.QuestId));
            return list;
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(id);
        }
    }
}
