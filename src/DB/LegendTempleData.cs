using System.Collections;

namespace DB
{
    /// <summary>
    /// A player's legend temple (table "legend_temple"), keyed by the player's uid: how many
    /// special summons the player made in all.
    /// </summary>
    public class LegendTempleData : BaseData
    {
        public long uid;
        public long SpecialSummonCount;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "special_summon_count", ref SpecialSummonCount);
            return changed;
        }
    }
}
