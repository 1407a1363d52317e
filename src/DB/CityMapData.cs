using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A building in a player's city (table "city_map"): its kind (typeId), level, and for
    /// resource buildings when it was last collected, in server seconds.
    /// </summary>
    public class CityMapData : BaseData
    {
        public long buildingId;
        public long uid;
        public long cityId;
        public int typeId;
        public int level;
        public long collectTime;
        /// <summary>The building's prestige (glory) level.</summary>
        public int gloryLevel;
        /// <summary>The plot the building stands on.</summary>
        public long slotId;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "building_id", ref buildingId);
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
            changed |= DatabaseTools.UpdateData(data, "type_id", ref typeId);
            changed |= DatabaseTools.UpdateData(data, "level", ref level);
            changed |= DatabaseTools.UpdateData(data, "collect_time", ref collectTime);
            changed |= DatabaseTools.UpdateData(data, "glory_level", ref gloryLevel);
            changed |= DatabaseTools.UpdateData(data, "slot_id", ref slotId);
            return changed;
        }
    }

    public class CityMapDB : BaseDB<CityMapData>
    {
        /// <summary>Raised with the row when a building arrives that was not known yet.</summary>
        public event System.Action<CityMapData> onDataCreated;

        /// <summary>Raised with the row when a known building changed (an upgrade finished...).</summary>
        public event System.Action<CityMapData> onDataUpdated;

        /// <summary>Raised with the row when a building has gone from the table.</summary>
        public event System.Action<CityMapData> onDataRemoved;

        protected override string KeyName
        {
            get { return "building_id"; }
        }

        protected override void OnDataCreated(long id)
        {
            if (onDataCreated != null)
                onDataCreated(Get(id));
        }

        protected override void OnDataUpdated(long id)
        {
            if (onDataUpdated != null)
                onDataUpdated(Get(id));
        }

        protected override void OnDataRemoved(long id, CityMapData data)
        {
            if (onDataRemoved != null)
                onDataRemoved(data);
        }

        /// <summary>
        /// The buildings of one city of one player, in building id order; empty when none are known.
        /// </summary>
        public List<CityMapData> GetByUid_CityId(long uid, long cityId)
        {
            List<long> keys = new List<long>(_datas.Keys);
            keys.Sort();
            List<CityMapData> buildings = new List<CityMapData>();
            for (int i = 0; i < keys.Count; i++)
            {
                CityMapData data = _datas[keys[i]];
                if (data.uid == uid && data.cityId == cityId)
                    buildings.Add(data);
            }
            return buildings;
        }
    }
}
