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
        /// The ids of the marches holding the wonder.
        /// </summary>
        public List<long> Troops = new List<long>();

        /// <summary>
        /// The troops of the marches holding the wonder.
        /// </summary>
        public long CurrentTroopsCount
        {
            get
            {
                long count = 0;
                for (int i = 0; i < Troops.Count; i++)
                {
                    MarchData march = DBManager.inst.DB_March.Get(Troops[i]);
                    if (march != null)
                        count += march.troopsInfo.totalCount;
                }
                return count;
            }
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
            ArrayList troops = data["troops"] as ArrayList;
            if (troops != null)
            {
                List<long> marchIds = new List<long>();
                for (int i = 0; i < troops.Count; i++)
                {
                    long marchId = 0;
                    if (DatabaseTools.UpdateData(troops[i], ref marchId))
                        marchIds.Add(marchId);
                }
                Troops = marchIds;
                changed = true;
            }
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
