using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A piece of equipment in a bag (the hero's or the dragon knight's), keyed by itemId: whose
    /// it is, which equipment config it is (internalId), how far it is enhanced, whether it is
    /// worn and until when it stays frozen.
    /// </summary>
    public class InventoryItemData : BaseData
    {
        public long uid;
        public long itemId;
        public long internalId;
        public int enhanced;
        public bool isEquipped;
        /// <summary>
        /// The server time the item stays frozen until; 0 when it is not.
        /// </summary>
        public long freezeEndTime;
        public BagType bagType;
        /// <summary>
        /// The gems in the piece's sockets: socket index to gem id; an empty socket has no entry.
        /// </summary>
        public Dictionary<int, long> gems = new Dictionary<int, long>();

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "item_id", ref itemId);
            changed |= DatabaseTools.UpdateData(data, "internal_id", ref internalId);
            changed |= DatabaseTools.UpdateData(data, "enhanced", ref enhanced);
            changed |= DatabaseTools.UpdateData(data, "equipped", ref isEquipped);
            changed |= DatabaseTools.UpdateData(data, "freeze_end_time", ref freezeEndTime);
            if (data.ContainsKey("gems"))
                changed |= DatabaseTools.UpdateData(data["gems"], gems);
            return changed;
        }

        /// <summary>
        /// The equipment config of the item.
        /// </summary>
        public ConfigEquipmentMainInfo equipment
        {
            get { return ConfigManager.inst.GetEquipmentMain(bagType).GetData(internalId); }
        }

        public bool IsFreeze
        {
            get { return freezeEndTime > NetServerTime.inst.ServerTimestamp; }
        }

        /// <summary>
        /// The time the item stays frozen, as shown on its tile.
        /// </summary>
        public string FreezeTime
        {
            get
            {
                long left = freezeEndTime - NetServerTime.inst.ServerTimestamp;
                return Utils.FormatTime(left < 0 ? 0 : left);
            }
        }
    }

    /// <summary>
    /// The equipment of one bag, of the player and of other players looked at. Each event gets the
    /// owner's uid and the item id.
    /// </summary>
    public class InventoryDB : BaseDB<InventoryItemData>
    {
        public event Action<long, long> onDataChanged;
        public event Action<long, long> onDataUpdated;
        public event Action<long, long> onDataRemoved;

        private BagType _bagType;

        public InventoryDB(BagType bagType)
        {
            _bagType = bagType;
        }

        protected override string KeyName
        {
            get { return "item_id"; }
        }

        public InventoryItemData GetByItemID(long uid, long itemId)
        {
            InventoryItemData item = Get(itemId);
            return item != null && item.uid == uid ? item : null;
        }

        public InventoryItemData GetMyItemByItemID(long itemId)
        {
            return GetByItemID(PlayerData.inst.uid, itemId);
        }

        /// <summary>
        /// One of the player's items of the equipment config internalId, or null.
        /// </summary>
        public InventoryItemData GetMyItemByInternalID(long internalId)
        {
            long uid = PlayerData.inst.uid;
            foreach (InventoryItemData item in _datas.Values)
            {
                if (item.uid == uid && item.internalId == internalId)
                    return item;
            }
            return null;
        }

        public bool HasMyEquipment(long internalId)
        {
            return GetMyItemByInternalID(internalId) != null;
        }

        /// <summary>
        /// Every piece the player holds, worn or not.
        /// </summary>
        public List<InventoryItemData> GetMyItems()
        {
            long uid = PlayerData.inst.uid;
            List<InventoryItemData> list = new List<InventoryItemData>();
            foreach (InventoryItemData item in _datas.Values)
            {
                if (item.uid == uid)
                    list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// The pieces the player wears.
        /// </summary>
        public List<InventoryItemData> GetMyEquippedItems()
        {
            return GetEquippedItems(PlayerData.inst.uid);
        }

        /// <summary>
        /// The pieces the player uid wears (the player's own or a profile looked at).
        /// </summary>
        public List<InventoryItemData> GetEquippedItems(long uid)
        {
            List<InventoryItemData> list = new List<InventoryItemData>();
            foreach (InventoryItemData item in _datas.Values)
            {
                if (item.uid == uid && item.isEquipped)
                    list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// True when the player has a piece of the slot type equipmentType that is not worn.
        /// </summary>
        public bool HasMyEquipmentByType(int equipmentType)
        {
            long uid = PlayerData.inst.uid;
            foreach (InventoryItemData item in _datas.Values)
            {
                if (item.uid != uid || item.isEquipped)
                    continue;
                ConfigEquipmentMainInfo equipment = item.equipment;
                if (equipment != null && (int)equipment.type == equipmentType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Forgets the items of other players, kept while their profile was shown.
        /// </summary>
        public void ClearThirdPartyInventory()
        {
            long uid = PlayerData.inst.uid;
            List<long> others = new List<long>();
            foreach (InventoryItemData item in _datas.Values)
            {
                if (item.uid != uid)
                    others.Add(item.itemId);
            }
            for (int i = 0; i < others.Count; i++)
                _datas.Remove(others[i]);
        }

        protected override void OnDataRemoved(long id, InventoryItemData data)
        {
            if (onDataRemoved != null)
                onDataRemoved(data.uid, id);
            if (onDataChanged != null)
                onDataChanged(data.uid, id);
        }

        protected override void OnDataCreated(long id)
        {
            Get(id).bagType = _bagType;
        }

        protected override void OnDataUpdated(long id)
        {
            if (onDataUpdated != null)
                onDataUpdated(Get(id).uid, id);
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(Get(id).uid, id);
        }
    }
}
