using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A gem a player holds (table "gem"): its row id, its owner, its gem table row (ConfigId), the
    /// experience fed to it and whether it sits in an equipment socket. Kind, slot type and level
    /// come from the gem table.
    /// </summary>
    public class GemData : BaseData
    {
        public long ID;
        public long uid;
        public long ConfigId;
        public long Exp;
        public bool Inlaid;

        public ConfigEquipmentGemInfo Config
        {
            get { return ConfigManager.inst.DB_EquipmentGem.GetData(ConfigId); }
        }

        public GemConstant.SlotType SlotType
        {
            get { return Config.slotType; }
        }

        public GemConstant.GemType GemType
        {
            get { return Config.gemType; }
        }

        public int Level
        {
            get { return Config.level; }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "id", ref ID);
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
            changed |= DatabaseTools.UpdateData(data, "exp", ref Exp);
            changed |= DatabaseTools.UpdateData(data, "inlaid", ref Inlaid);
            return changed;
        }
    }

    /// <summary>
    /// The gems: the player's own and, while a profile is looked at, another player's. The events
    /// get the owner's uid and the gem's id.
    /// </summary>
    public class GemDB : BaseDB<GemData>
    {
        public event Action<long, long> onDataChanged;
        public event Action<long, long> onDataRemove;

        protected override string KeyName
        {
            get { return "id"; }
        }

        /// <summary>
        /// The player's own gems of one slot type.
        /// </summary>
        public List<GemData> GetGemsBySlotType(GemConstant.SlotType slotType)
        {
            long uid = PlayerData.inst.uid;
            List<GemData> list = new List<GemData>();
            foreach (GemData gem in _datas.Values)
            {
                if (gem.uid == uid && gem.Config != null && gem.SlotType == slotType)
                    list.Add(gem);
            }
            return list;
        }

        /// <summary>
        /// How many of the player's gems of the slot type are out of a socket.
        /// </summary>
        public int GetSocketableGemCount(GemConstant.SlotType slotType)
        {
            List<GemData> gems = GetGemsBySlotType(slotType);
            int count = 0;
            for (int i = 0; i < gems.Count; i++)
            {
                if (!gems[i].Inlaid)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Drops the gems of other players (loaded to show their profile).
        /// </summary>
        public void ClearThirdPartyInventory()
        {
            long uid = PlayerData.inst.uid;
            List<GemData> others = new List<GemData>();
            foreach (GemData gem in _datas.Values)
            {
                if (gem.uid != uid)
                    others.Add(gem);
            }
            for (int i = 0; i < others.Count; i++)
            {
                _datas.Remove(others[i].ID);
                if (onDataRemove != null)
                    onDataRemove(others[i].uid, others[i].ID);
            }
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(Get(id).uid, id);
        }

        protected override void OnDataRemoved(long id, GemData data)
        {
            if (onDataRemove != null)
                onDataRemove(data.uid, id);
        }
    }
}
