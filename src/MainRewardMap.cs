/// <summary>
/// Pairs one wheel main row's internalId with that row's reward.
/// </summary>
public class MainRewardMap
{
    /// <summary>
    /// main.txt中的internalId
    /// </summary>
    public long mainId;

    /// <summary>
    /// main.txt中的对应奖励
    /// </summary>
    public Reward rewards;
}
