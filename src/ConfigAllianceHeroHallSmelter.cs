using System.Collections.Generic;

/// <summary>
/// What the hall of valor's smelter takes: per item that can be melted down, its category and the
/// valor coins one unit gives.
/// </summary>
public class ConfigAllianceHeroHallSmelter : ConfigTable<AllianceHeroHallSmelterInfo>
{
    public AllianceHeroHallSmelterInfo GetByItemId(long itemId)
    {
        foreach (AllianceHeroHallSmelterInfo info in m_DataByInternalID.Values)
        {
            if (info.disbandItemId == itemId)
                return info;
        }
        return null;
    }

    public List<AllianceHeroHallSmelterInfo> GetInfoList()
    {
        return GetRows();
    }

    public List<AllianceHeroHallSmelterInfo> GetInfoListByCategoryId(long categoryId)
    {
        List<AllianceHeroHallSmelterInfo> rows = GetRows();
        List<AllianceHeroHallSmelterInfo> result = new List<AllianceHeroHallSmelterInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].categoryId == categoryId)
                result.Add(rows[i]);
        }
        return result;
    }

    /// <summary>
    /// The categories of the smelter's items, each once, in the order of the items.
    /// </summary>
    public List<long> GetSmelterCategoryIdList()
    {
        List<AllianceHeroHallSmelterInfo> rows = GetRows();
        List<long> result = new List<long>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (!result.Contains(rows[i].categoryId))
                result.Add(rows[i].categoryId);
        }
        return result;
    }
}
