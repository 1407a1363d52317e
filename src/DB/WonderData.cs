using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The wonder of a kingdom (table "wonder", one row per kingdom): who is king, the state of
    /// the kingdom war around it ("fighting" while it runs) and the marches holding it.
    /// </summary>
    public class WonderData : BaseData
    {
        public long WORLD_ID;
        public long KING_UID;
        public string State = string.Empty;
        public long MaxTroopsCount;
        /// <summary>
        /// The marches holding the wonder: player uid to that player's march id.
        /// </summary>
        public Dictionary<long, long> Troops = new Dictionary<long, long>();

        /// <summary>
        /// The troops of the marches holding the wonder.
        /// </summary>
        public long CurrentTroopsCount
        {
            get { return StationedTroops.CountTroops(Troops); }
        }

        /// <summary>
        /// The player's march holding the wonder; 0 when the player has none there.
        /// </summary>
        public long MyTroopId
        {
            get { return StationedTroops.MyMarchId(Troops); }
        }

        /// <summary>
        /// The wonder is under protection ("protected") and cannot be attacked.
        /// </summary>
        public bool CanShowPeaceShield
        {
            get { return State == "protected"; }
        }

        /// <summary>
        /// The kingdom war for the wonder is running ("fighting").
        /// </summary>
        public bool CanShowGoldenSword
        {
            get { return State == "fighting"; }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "world_id", ref WORLD_ID);
            changed |= DatabaseTools.UpdateData(data, "king_uid", ref KING_UID);
            changed |= DatabaseTools.UpdateData(data, "state", ref State);
            changed |= DatabaseTools.UpdateData(data, "max_troops", ref MaxTroopsCount);
            changed |= StationedTroops.Update(data, "troops", ref Troops);
            return changed;
        }
    }

    public class WonderDB : BaseDB<WonderData>
    {
        protected override string KeyName
        {
            get { return "world_id"; }
        }
    }
}
