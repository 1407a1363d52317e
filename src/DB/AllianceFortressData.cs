using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// An alliance's fortress building on the world map (table "alliance_fortress"): whose it is,
    /// which building config it is, where it stands, its state ("building", "unDefend",
    /// "defending", "broken" ...), the marches stationed in it and, in an alliance war, the ore it
    /// holds and who holds it.
    /// </summary>
    public class AllianceFortressData : BaseData
    {
        public long fortressId;
        public long allianceId;
        public long ConfigId;
        public string Name = string.Empty;
        public string State = string.Empty;
        public Coordinate Location;
        /// <summary>
        /// The alliance whose troops hold the fortress now; 0 when nobody does.
        /// </summary>
        public long OwnerAllianceID;
        public long AcOwnerAllianceID;
        public long AcOre;
        public long AcOreLostSpeed;
        /// <summary>
        /// In an alliance war: the ore the holding alliance has plundered from the fortress.
        /// </summary>
        public long AcOwnerLootOre;
        public long MaxTroopsCount;
        public long Durability;
        /// <summary>
        /// The job of the fortress's running construction, repair or demolition; 0 for none.
        /// </summary>
        public long JobId;
        /// <summary>
        /// The marches stationed in the fortress: player uid to that player's march id.
        /// </summary>
        public Dictionary<long, long> Troops = new Dictionary<long, long>();
        /// <summary>
        /// In an alliance war, the marches stationed there, kept apart from Troops.
        /// </summary>
        public Dictionary<long, long> AcTroops = new Dictionary<long, long>();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "fortress_id", ref fortressId);
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
            changed |= DatabaseTools.UpdateData(data, "name", ref Name);
            changed |= DatabaseTools.UpdateData(data, "state", ref State);
            changed |= DatabaseTools.UpdateData(data, "k", ref Location.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref Location.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
            changed |= DatabaseTools.UpdateData(data, "owner_alliance_id", ref OwnerAllianceID);
            changed |= DatabaseTools.UpdateData(data, "ac_owner_alliance_id", ref AcOwnerAllianceID);
            changed |= DatabaseTools.UpdateData(data, "ac_ore", ref AcOre);
            changed |= DatabaseTools.UpdateData(data, "ac_ore_lost_speed", ref AcOreLostSpeed);
            changed |= DatabaseTools.UpdateData(data, "ac_owner_loot_ore", ref AcOwnerLootOre);
            changed |= DatabaseTools.UpdateData(data, "max_troops", ref MaxTroopsCount);
            changed |= DatabaseTools.UpdateData(data, "durability", ref Durability);
            changed |= DatabaseTools.UpdateData(data, "job_id", ref JobId);
            changed |= StationedTroops.Update(data, "troops", ref Troops);
            changed |= StationedTroops.Update(data, "ac_troops", ref AcTroops);
            return changed;
        }

        /// <summary>
        /// The ore the fortress loses each second while another alliance attacks it.
        /// </summary>
        public long GetOreLostSpeed()
        {
            return AcOreLostSpeed;
        }

        /// <summary>
        /// Built up: no longer waiting for its construction to start or finish.
        /// </summary>
        public bool IsComplete
        {
            get { return State != "unComplete" && State != "building"; }
        }

        public bool HasMarch(long marchId)
        {
            return Troops.ContainsValue(marchId);
        }
    }
}
