using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A city on the world map (table "city"): its owner, name, level and tile.
    /// </summary>
    public class CityData : BaseData
    {
        public long cityId = -1;
        public long cityOwnerId;
        public string cityName = string.Empty;
        public int level;
        public Coordinate cityLocation;
        /// <summary>
        /// The troops staying in the city, by troop id (infantry_t1 ...).
        /// </summary>
        public Dictionary<string, long> troops = new Dictionary<string, long>();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
            changed |= DatabaseTools.UpdateData(data, "uid", ref cityOwnerId);
            changed |= DatabaseTools.UpdateData(data, "name", ref cityName);
            changed |= DatabaseTools.UpdateData(data, "level", ref level);
            changed |= DatabaseTools.UpdateData(data, "k", ref cityLocation.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref cityLocation.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref cityLocation.Y);
            changed |= UpdateTroops(data["city_troop"] as Hashtable);
            return changed;
        }

        /// <summary>
        /// Takes the counts of the troop ids the server sent (city_troop: troop id to count);
        /// troop ids it did not send keep their count.
        /// </summary>
        private bool UpdateTroops(Hashtable cityTroop)
        {
            if (cityTroop == null)
                return false;
            bool changed = false;
            foreach (DictionaryEntry entry in cityTroop)
            {
                string troopId = entry.Key.ToString();
                long count;
                troops.TryGetValue(troopId, out count);
                if (DatabaseTools.UpdateData(entry.Value, ref count))
                {
                    troops[troopId] = count;
                    changed = true;
                }
            }
            return changed;
        }
    }
}
