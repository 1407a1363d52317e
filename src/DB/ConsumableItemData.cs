using System;

namespace DB
{
    /// <summary>
    /// How many of an item the player holds (table "consumables"), keyed by the item's internal id.
    /// </summary>
    public class ConsumableItemData : BaseData
    {
        public long internalId;
        public long quantity;

        public override bool Decode(System.Collections.Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "item_id", ref internalId);
            changed |= DatabaseTools.UpdateData(data, "quantity", ref quantity);
            return changed;
        }
    }

    /// <summary>
    /// The player's items. Each event gets the item's internal id; an item whose quantity drops to
    /// 0 counts as removed from the bag.
    /// </summary>
    public class ConsumableItemDB : BaseDB<ConsumableItemData>
    {
        public event Action<long> onDataChanged;
        public event Action<long> onDataCreated;
        public event Action<long> onDataUpdated;
        public event Action<long> onDataRemoved;

        protected override string KeyName
        {
            get { return "item_id"; }
        }

        /// <summary>
        /// 0 for an item the player never had.
        /// </summary>
        public long GetQuantity(long internalId)
        {
            ConsumableItemData data = Get(internalId);
            return data != null ? data.quantity : 0;
        }

        /// <summary>
        /// Every item the player holds at least one of.
        /// </summary>
        public System.Collections.Generic.List<ConsumableItemData> GetHeldItems()
        {
            System.Collections.Generic.List<ConsumableItemData> list = new System.Collections.Generic.List<ConsumableItemData>();
            foreach (ConsumableItemData data in _datas.Values)
            {
                if (data.quantity > 0)
                    list.Add(data);
            }
            return list;
        }

        protected override void OnDataCreated(long id)
        {
            if (onDataCreated != null)
                onDataCreated(id);
        }

        protected override void OnDataUpdated(long id)
        {
            if (onDataUpdated != null)
                onDataUpdated(id);
            if (GetQuantity(id) <= 0 && onDataRemoved != null)
                onDataRemoved(id);
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(id);
        }
    }
}
