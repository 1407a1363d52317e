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
        /// <summary>
        /// Server times until which a new peace shield / alert cannot be put up.
        /// </summary>
        public long peaceShieldCdEndTime;
        public long peaceShieldAlertCdEndTime;
        // The steel the city holds (forging spends it).
        public long steel;
        /// <summary>
        /// The wall defense the server stored, and when the player last raised it by hand.
        /// </summary>
        public long defenseValue;
        public long lastCityDefenseTime;

        /// <summary>
        /// The levels of the city's buildings the map shows (the "buildings" table of the row).
        /// </summary>
        public class CityBuildingsInfo
        {
            public int level_stronghold;
        }

        public CityBuildingsInfo buildings = new CityBuildingsInfo();
        /// <summary>
        /// The resources the city holds.
        /// </summary>
        public CityResourceInfo resources = new CityResourceInfo();
        /// <summary>
        /// How many marches the city can have out at once.
        /// </summary>
        public int marchSlot;
        // The time-limited artifacts bought, by purchased index.
        public Dictionary<long, ArtifactLimitedData> ArtifactsLimited = new Dictionary<long, ArtifactLimitedData>();

        /// <summary>
        /// Null when no artifact was bought under that index.
        /// </summary>
        public ArtifactLimitedData GetArtifactLimitedDataByPurchasedId(long purchasedIndex)
        {
            ArtifactLimitedData data;
            ArtifactsLimited.TryGetValue(purchasedIndex, out data);
            return data;
        }

        /// <summary>
        /// The id of the artifact with that active effect (e.g. "space_sword") that the city's
        /// owner holds in any world; 0 when the owner holds none.
        /// </summary>
        public long GetSpecificArtifact(string activeEffect)
        {
            ArtifactData held = DBManager.inst.DB_Artifact.Find(delegate(ArtifactData data)
            {
                if (data.OwnerUid != cityOwnerId)
                    return false;
                ArtifactInfo info = ConfigManager.inst.DB_Artifact.Get(data.ArtifactId);
                return info != null && info.activeEffect == activeEffect;
            });
            return held != null ? held.ArtifactId : 0;
        }

        /// <summary>
        /// Whether the city's owner holds the artifact in the world the city stands in now.
        /// </summary>
        public bool HasAvailableArtifact(long artifactId)
        {
            ArtifactData held = DBManager.inst.DB_Artifact.GetArtifactData(current_world_id, artifactId);
            return held != null && held.OwnerUid == cityOwnerId;
        }

        public long LeftPeaceShieldCdTime
        {
            get { return System.Math.Max(0L, peaceShieldCdEndTime - NetServerTime.inst.ServerTimestamp); }
        }

        public long LeftPeaceShieldAlertCdTime
        {
            get { return System.Math.Max(0L, peaceShieldAlertCdEndTime - NetServerTime.inst.ServerTimestamp); }
        }

        /// <summary>
        /// The kingdom the city stands in now.
        /// </summary>
        public long current_world_id
        {
            get { return cityLocation.K; }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
            changed |= DatabaseTools.UpdateData(data, "uid", ref cityOwnerId);
            if (DatabaseTools.UpdateData(data, "name", ref cityName))
            {
                changed = true;
                // The stronghold's screen shows the player's own city name.
                if (GameEngine.IsAvailable && cityOwnerId == PlayerData.inst.uid)
                    GameEngine.Instance.events.Publish_OnCityRenamed(cityName);
            }
            changed |= DatabaseTools.UpdateData(data, "level", ref level);
            changed |= DatabaseTools.UpdateData(data, "k", ref cityLocation.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref cityLocation.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref cityLocation.Y);
            changed |= DatabaseTools.UpdateData(data, "peace_shield_cd_time", ref peaceShieldCdEndTime);
            changed |= DatabaseTools.UpdateData(data, "peace_shield_alert_cd_time", ref peaceShieldAlertCdEndTime);
            changed |= DatabaseTools.UpdateData(data, "steel", ref steel);
            changed |= DatabaseTools.UpdateData(data, "defense_value", ref defenseValue);
            changed |= DatabaseTools.UpdateData(data, "last_city_defense_time", ref lastCityDefenseTime);
            changed |= DatabaseTools.UpdateData(data, "march_slot", ref marchSlot);
            changed |= UpdateArtifactsLimited(data["artifacts_limited"] as ArrayList);
            changed |= UpdateTroops(data["city_troop"] as Hashtable);
            changed |= resources.Decode(data["resources"] as Hashtable);
            Hashtable cityBuildings = data["buildings"] as Hashtable;
            if (cityBuildings != null)
                changed |= DatabaseTools.UpdateData(cityBuildings, "level_stronghold", ref buildings.level_stronghold);
            return changed;
        }

        /// <summary>
        /// Takes the list of bought time-limited artifacts (rows with a purchased_index); the list
        /// replaces the one held.
        /// </summary>
        private bool UpdateArtifactsLimited(ArrayList rows)
        {
            if (rows == null)
                return false;
            ArtifactsLimited.Clear();
            for (int i = 0; i < rows.Count; i++)
            {
                ArtifactLimitedData limited = new ArtifactLimitedData();
                limited.Decode(rows[i] as Hashtable);
                ArtifactsLimited[limited.PurchasedIndex] = limited;
            }
            return true;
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
