using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// An alliance's temple on the map (table "alliance_temple").
    /// </summary>
    public class AllianceTempleData : AllianceBuildingData
    {
        /// <summary>
        /// In an alliance war: the alliance holding the temple, the ore it holds and the ore it
        /// loses each second while attacked.
        /// </summary>
        public long AcOwnerAllianceID;
        public long AcOre;
        public long AcOreLostSpeed;
        /// <summary>
        /// The alliance whose troops hold the temple now; 0 when nobody does.
        /// </summary>
        public long OwnerAllianceID;
        /// <summary>
        /// In an alliance war: the ore the holding alliance has plundered from the temple.
        /// </summary>
        public long AcOwnerLootOre;

        public long templeId
        {
            get { return buildingId; }
        }

        /// <summary>
        /// The troops of the alliance war marches stationed in the temple.
        /// </summary>
        public long CurrentAcTroopsCount
        {
            get { return AllianceBuildUtils.GetAllianceBuildingCurrentTroopCount(Location, TileType.AllianceTemple, true); }
        }
        /// <summary>
        /// In an alliance war, the marches stationed there (player uid to march id), kept apart
        /// from Troops.
        /// </summary>
        public Dictionary<long, long> AcTroops = new Dictionary<long, long>();

        public long GetOreLostSpeed()
        {
            return AcOreLostSpeed;
        }

        protected override bool DecodeFields(Hashtable data)
        {
            bool changed = base.DecodeFields(data);
            changed |= DatabaseTools.UpdateData(data, "ac_owner_alliance_id", ref AcOwnerAllianceID);
            changed |= DatabaseTools.UpdateData(data, "ac_ore", ref AcOre);
            changed |= DatabaseTools.UpdateData(data, "ac_ore_lost_speed", ref AcOreLostSpeed);
            changed |= DatabaseTools.UpdateData(data, "owner_alliance_id", ref OwnerAllianceID);
            changed |= DatabaseTools.UpdateData(data, "ac_owner_loot_ore", ref AcOwnerLootOre);
            changed |= StationedTroops.Update(data, "ac_troops", ref AcTroops);
            return changed;
        }
    }

    public class AllianceTempleDB : AllianceBuildingDB<AllianceTempleData>
    {
        /// <summary>The temple's callers name its remove event onDataRemoved.</summary>
        public event Action<AllianceTempleData> onDataRemoved
        {
            add { onDataRemove += value; }
            remove { onDataRemove -= value; }
        }
    }
}
