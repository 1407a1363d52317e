using System.Collections;

namespace DB
{
    /// <summary>
    /// A good an alliance's store holds (table "alliance_store"): its config row (internalId, in the
    /// store's config table) and how many are left.
    /// </summary>
    public class AllianceStoreData : BaseData
    {
        public long allianceId;
        public string storeType = string.Empty;
        public long internalId;
        public long quantity;

        public AllianceStoreDataKey Key
        {
            get { return new AllianceStoreDataKey(allianceId, storeType, internalId); }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "store_type", ref storeType);
            changed |= DatabaseTools.UpdateData(data, "internal_id", ref internalId);
            changed |= DatabaseTools.UpdateData(data, "quantity", ref quantity);
            return changed;
        }
    }
}
