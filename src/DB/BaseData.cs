using System.Collections;

namespace DB
{
    /// <summary>
    /// A row of the player's data. Every change from the server carries the server time it was
    /// made at; a row keeps the time of the last change it took and refuses older ones, so a late
    /// reply cannot undo a newer push.
    /// </summary>
    public class BaseData
    {
        private long _updateTime;

        /// <summary>
        /// The payload as a row; false when it is not one.
        /// </summary>
        public static bool CheckAndParseOrgData(object orgData, out Hashtable data)
        {
            return DatabaseTools.CheckAndParseOrgData(orgData, out data);
        }

        /// <summary>
        /// True when a change made at updateTime is not older than this row.
        /// </summary>
        public bool CheckUpdateTime(long updateTime)
        {
            return updateTime >= _updateTime;
        }

        /// <summary>
        /// Like CheckUpdateTime, and when it passes, the row takes updateTime as its time.
        /// </summary>
        public bool CheckAndResetUpdateTime(long updateTime)
        {
            if (!CheckUpdateTime(updateTime))
                return false;
            _updateTime = updateTime;
            return true;
        }

        /// <summary>
        /// Reads a server row into the fields; true when a field changed. Rows override this, each
        /// starting with base.Decode, which refuses a change older than the row.
        /// </summary>
        public virtual bool Decode(Hashtable data, long updateTime)
        {
            return data != null && CheckAndResetUpdateTime(updateTime);
        }
    }
}
