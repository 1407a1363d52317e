using DB;
using System.Collections.Generic;

/// <summary>
/// The goods of the hall of valor's store; a stocked good (AllianceStoreData) names its row by
/// internal id.
/// </summary>
public class ConfigAllianceHeroHallShop : ConfigTable<AllianceHeroHallShopInfo>
{
    public AllianceHeroHallShopInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public AllianceHeroHallShopInfo Get(AllianceStoreData storeData)
    {
        return GetByInternalID(storeData.internalId);
    }

    public List<AllianceHeroHallShopInfo> GetInfoList()
    {
        return GetRows();
    }

    public List<AllianceHeroHallShopInfo> GetInfoListByCategoryId(long categoryId)
    {
        List<AllianceHeroHallShopInfo> rows = GetRows();
        List<AllianceHeroHallShopInfo> result = new List<AllianceHeroHallShopInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].categoryId == categoryId)
                result.Add(rows[i]);
        }
        return result;
    }

    /// <summary>
    /// The categories the goods belong to, each once, in the order of the goods.
    /// </summary>
    public List<long> GetShopCategoryIdList()
    {
        List<AllianceHeroHallShopInfo> rows = GetRows();
        List<long> result = new List<long>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (!result.Contains(rows[i].categoryId))
                result.Add(rows[i].categoryId);
        }
        return result;
    }

    /// <summary>
    /// The item the store's prices are paid in (the goods' currency column; 0 with no goods).
    /// </summary>
    public long GetShopCurrencyItemId()
    {
        List<AllianceHeroHallShopInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].currencyItemId != 0)
                return rows[i].currencyItemId;
        }
        return 0;
    }
}
