using System.Collections.Generic;

/// <summary>
/// The rewards of the lucky archer's reward groups.
/// </summary>
public class ConfigLuckyArcherRewards : ConfigTable<LuckyArcherRewardsInfo>
{
    public LuckyArcherRewardsInfo Get(string id)
    {
        return GetByID(id);
    }

    public List<LuckyArcherRewardsInfo> GetLuckyArcherRewardsInfoList()
    {
        return GetRows();
    }
}
