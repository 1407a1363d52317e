/*
 * Holds one player's daily streak record, decoded from a Hashtable. Decode resets every field
 * through Clear before reading, so a null or non-Hashtable input leaves streak 0, status
 * unavailable and startTime 0. Each field is read under its key in Params.
 */
using System.Collections;

namespace DB
{
    public struct DailyStreak
    {
        public enum ChestStatus
        {
            opened = 0,   /// streak 已完成，Player 已领取 Chest
            unopened = 1,  /// streak 已完成，Player 未领取 Chest
            unavailable = 2,   /// streak 不能完成，Player 不能领取 Chest
        }

        public struct Params
        {
            public const string STREAK = "streak";
            public const string CHEST_STATUS = "chest_status";
            public const string START_TIME = "timestamp";
        }

        public long streak;
        public ChestStatus status;
        public long startTime;

        /// <summary>
        /// Clear runs first so that nothing from an earlier decode survives a malformed input.
        /// </summary>
        public void Decode(object orgData)
        {
            Clear();

            if (orgData == null)
                return;
            Hashtable ht = orgData as Hashtable;
            if (ht == null)
                return;

            DatabaseTools.UpdateData(ht, Params.STREAK, ref streak);
            // The status is widened to long because it is passed by ref into the long UpdateData
            // call. The result is then cast back, so a stored value such as 1 becomes unopened.
            long chestStatus = (long)status;
            DatabaseTools.UpdateData(ht, Params.CHEST_STATUS, ref chestStatus);
            status = (ChestStatus)chestStatus;
            DatabaseTools.UpdateData(ht, Params.START_TIME, ref startTime);
        }

        public void Clear()
        {
            streak = 0;
            status = ChestStatus.unavailable;
            startTime = 0;
        }
    }
}
