/*
 * Holds the single daily activity row as plain fields instead of a keyed store. UpdateDatas drops
 * a whole batch whose time is older than the last one it took, then reads each row's point and,
 * when present, the list of opened chests. IsCBHadOpen answers from that list.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The player's daily activity (table "daily_active", one row): today's points and the recall
    /// event chests opened with them ("cb_opened", internal ids of the return daily active rewards).
    /// </summary>
    public class DailyActivesDB
    {
        private long _updateTime;
        private long _currentPoint;
        private List<long> _cbOpened = new List<long>();

        public long CurrentPoint
        {
            get { return _currentPoint; }
        }

        public bool IsCBHadOpen(long internalId)
        {
            return _cbOpened.Contains(internalId);
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            // Equal times pass the check, so a batch from DBManager.UpdateDatas, which reuses the
            // newest loaded time, is still applied.
            if (rows == null || updateTime < _updateTime)
                return;
            _updateTime = updateTime;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                if (row == null)
                    continue;
                DatabaseTools.UpdateData(row, "point", ref _currentPoint);
                ArrayList opened;
                // The list is replaced whole only when the row carries cb_opened; a row without it
                // keeps the previous ids. With several rows, the last one read wins for both the
                // points and the list.
                if (DatabaseTools.CheckAndParseOrgData(row["cb_opened"], out opened))
                {
                    _cbOpened.Clear();
                    for (int j = 0; j < opened.Count; j++)
                    {
                        long id = 0;
                        DatabaseTools.UpdateData(opened[j], ref id);
                        _cbOpened.Add(id);
                    }
                }
            }
        }
    }
}
