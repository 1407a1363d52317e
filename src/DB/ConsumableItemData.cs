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

    public class ConsumableItemDB : BaseDB<ConsumableItemData>
    {
        protected override string KeyName
        {
            get { return "item_id"; }
        }
    }
}
