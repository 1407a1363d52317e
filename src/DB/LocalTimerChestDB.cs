using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's timer chest (table "timer_chest", one row): when it can next be opened, in
    /// server seconds.
    /// </summary>
    public class LocalTimerChestDB
    {
        private long _updateTime;

        public long chestUpdateTime;

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null || updateTime < _updateTime)
                return;
            _updateTime = updateTime;
            for (int i = 0; i < rows.Count; i++)
                DatabaseTools.UpdateData(rows[i] as Hashtable, "update_time", ref chestUpdateTime);
        }
    }
}
