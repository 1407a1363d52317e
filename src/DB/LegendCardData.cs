using System.Collections;

namespace DB
{
    /// <summary>
    /// A legend (parliament hero) card of a player (table "legend_card"): which hero it is
    /// (LegendId, an internal id of the parliament hero table), its score and whether it holds a
    /// parliament position.
    /// </summary>
    public class LegendCardData : BaseData
    {
        public long cardId;
        public long uid;
        public long LegendId;
        public long Score;
        public bool PositionAssigned;

        /// <summary>
        /// The hero's name; empty for a hero the table does not know.
        /// </summary>
        public string HeroName
        {
            get
            {
                ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(LegendId);
                return info != null ? info.Name : string.Empty;
            }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "card_id", ref cardId);
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "legend_id", ref LegendId);
            changed |= DatabaseTools.UpdateData(data, "score", ref Score);
            changed |= DatabaseTools.UpdateData(data, "position_assigned", ref PositionAssigned);
            return changed;
        }
    }
}
