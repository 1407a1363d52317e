using System.Collections.Generic;

/// <summary>
/// The offers of the Merlin trials' exchange store.
/// </summary>
public class ConfigMerlinTrialsShop : ConfigTable<MerlinTrialsShopInfo>
{
    /// <summary>
    /// Every offer, in internal id order.
    /// </summary>
    public List<MerlinTrialsShopInfo> GetInfoList()
    {
        return GetRows();
    }

    /// <summary>
    /// The store's categories: "all" first, then each offer category once, in the order the
    /// offers name them.
    /// </summary>
    public List<string> GetCategoryList()
    {
        List<string> categories = new List<string>();
        categories.Add("all");
        List<MerlinTrialsShopInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            if (!string.IsNullOrEmpty(rows[i].category) && !categories.Contains(rows[i].category))
                categories.Add(rows[i].category);
        }
        return categories;
    }
}
