using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// One tower around a kingdom's wonder (table "wonder_tower", one row per kingdom and tower):
    /// its state ("protected" while under protection) and the marches holding it.
    /// </summary>
    public class WonderTowerData : BaseData
    {
        public long WORLD_ID;
        public long TOWER_ID;
        public string State = string.Empty;
        public long MaxTroopsCount;
        /// <summary>
        /// The marches holding the tower: player uid to that player's march id.
        /// </summary>
        public Dictionary<long, long> Troops = new Dictionary<long, long>();

        public long CurrentTroopsCount
        {
            get { return StationedTroops.CountTroops(Troops); }
        }

        /// <summary>
        /// The player's march holding the tower; 0 when the player has none there.
        /// </summary>
        public long MyTroopId
        {
            get { return StationedTroops.MyMarchId(Troops); }
        }

        public bool CanShowPeaceShield
        {
            get { return State == "protected"; }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "world_id", ref WORLD_ID);
            changed |= DatabaseTools.UpdateData(data, "tower_id", ref TOWER_ID);
            changed |= DatabaseTools.UpdateData(data, "state", ref State);
            changed |= DatabaseTools.UpdateData(data, "max_troops", ref MaxTroopsCount);
            changed |= StationedTroops.Update(data, "troops", ref Troops);
            return changed;
        }
    }

    /// <summary>
    /// The wonder towers of the kingdoms loaded, found by kingdom and tower id.
    /// </summary>
    public class WonderTowerDB
    {
        private readonly List<WonderTowerData> _datas = new List<WonderTowerData>();

        public WonderTowerData Get(long worldId, long towerId)
        {
            for (int i = 0; i < _datas.Count; i++)
            {
                if (_datas[i].WORLD_ID == worldId && _datas[i].TOWER_ID == towerId)
                    return _datas[i];
            }
            return null;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                long worldId = 0;
                long towerId = 0;
                if (row == null || !DatabaseTools.UpdateData(row, "world_id", ref worldId) || !DatabaseTools.UpdateData(row, "tower_id", ref towerId))
                    continue;
                WonderTowerData data = Get(worldId, towerId);
                if (data == null)
                {
                    data = new WonderTowerData();
                    _datas.Add(data);
                }
                data.Decode(row, updateTime);
            }
        }
    }
}
