using System.Collections.Generic;

/// <summary>
/// The offers of the Merlin trials' mystery shop.
/// </summary>
public class ConfigMerlinTrialsShopSpecific : ConfigTable<MerlinTrialsShopSpecificInfo>
{
    public MerlinTrialsShopSpecificInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Every offer, in internal id order.
    /// </summary>
    public List<MerlinTrialsShopSpecificInfo> GetInfoList()
    {
        return GetRows();
    }
}
