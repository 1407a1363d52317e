using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The marches stationed at a map structure, as rows send them: {uid: march id}, one march
    /// per player.
    /// </summary>
    public static class StationedTroops
    {
        /// <summary>
        /// Reads data[key] into troops; true when it was sent and differs from what troops held.
        /// </summary>
        public static bool Update(Hashtable data, string key, ref Dictionary<long, long> troops)
        {
            Hashtable table = data[key] as Hashtable;
            if (table == null)
                return false;
            Dictionary<long, long> read = new Dictionary<long, long>();
            foreach (DictionaryEntry entry in table)
            {
                long uid = 0;
                long marchId = 0;
                if (DatabaseTools.UpdateData(entry.Key, ref uid) && DatabaseTools.UpdateData(entry.Value, ref marchId))
                    read[uid] = marchId;
            }
            bool changed = read.Count != troops.Count;
            if (!changed)
            {
                foreach (KeyValuePair<long, long> pair in read)
                {
                    long old;
                    if (!troops.TryGetValue(pair.Key, out old) || old != pair.Value)
                    {
                        changed = true;
                        break;
                    }
                }
            }
            if (changed)
                troops = read;
            return changed;
        }

        /// <summary>
        /// The troops of the stationed marches that are loaded.
        /// </summary>
        public static long CountTroops(Dictionary<long, long> troops)
        {
            long count = 0;
            foreach (long marchId in troops.Values)
            {
                MarchData march = DBManager.inst.DB_March.Get(marchId);
                if (march != null)
                    count += march.troopsInfo.totalCount;
            }
            return count;
        }

        /// <summary>
        /// The player's march stationed there; 0 when the player has none.
        /// </summary>
        public static long MyMarchId(Dictionary<long, long> troops)
        {
            long marchId;
            troops.TryGetValue(PlayerData.inst.uid, out marchId);
            return marchId;
        }
    }
}
