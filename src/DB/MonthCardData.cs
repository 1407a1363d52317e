using System.Collections;

namespace DB
{
    /// <summary>
    /// A player's month card (table "month_card"), keyed by the player's uid: the card runs until
    /// expiration_date, in server seconds.
    /// </summary>
    public class MonthCardData : BaseData
    {
        public long uid;
        public long expiration_date;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "expiration_date", ref expiration_date);
            return changed;
        }
    }
}
