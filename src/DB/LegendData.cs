using System.Collections;

namespace DB
{
    /// <summary>
    /// A legend (hero) the player owns (table "legend"), keyed by legend_id, its own id; LegendID
    /// is the config legend it is, and level how far it has grown.
    /// </summary>
    public class LegendData : BaseData
    {
        public long legendId;
        public long LegendID;
        public int level;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "legend_id", ref legendId);
            changed |= DatabaseTools.UpdateData(data, "config_id", ref LegendID);
            changed |= DatabaseTools.UpdateData(data, "level", ref level);
            return changed;
        }
    }

    public class LegendDB : BaseDB<LegendData>
    {
        protected override string KeyName
        {
            get { return "legend_id"; }
        }

        /// <summary>
        /// Null for a legend the player does not own.
        /// </summary>
        public LegendData GetLegend(long legendId)
        {
            return Get(legendId);
        }
    }
}
