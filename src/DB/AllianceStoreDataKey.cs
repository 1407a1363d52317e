namespace DB
{
    /// <summary>
    /// Names a stocked good: the alliance, the store ("hallvalor"...) and the good's config row.
    /// </summary>
    public struct AllianceStoreDataKey
    {
        public long allianceId;
        public string storeType;
        public long internalId;

        public AllianceStoreDataKey(long allianceId, string storeType, long internalId)
        {
            this.allianceId = allianceId;
            this.storeType = storeType;
            this.internalId = internalId;
        }
    }
}
