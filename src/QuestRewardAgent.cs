/// <summary>
/// The resource payouts of a claimed quest; a resource's XRewardMax tells that it is the largest
/// of the four (ties all count), which the quest screen marks with that resource's effect.
/// </summary>
public class QuestRewardAgent
{
    public readonly long questId;
    private readonly long _food;
    private readonly long _wood;
    private readonly long _ore;
    private readonly long _silver;

    public QuestRewardAgent(long questId, QuestInfo info)
    {
        this.questId = questId;
        if (info == null)
            return;
        _food = info.Food_Payout;
        _wood = info.Wood_Payout;
        _ore = info.Ore_Payout;
        _silver = info.Silver_Payout;
    }

    private long Max
    {
        get { return System.Math.Max(System.Math.Max(_food, _wood), System.Math.Max(_ore, _silver)); }
    }

    public bool FoodRewardMax()
    {
        return _food > 0 && _food == Max;
    }

    public bool WoodRewardMax()
    {
        return _wood > 0 && _wood == Max;
    }

    public bool OreRewardMax()
    {
        return _ore > 0 && _ore == Max;
    }

    public bool SilverRewardMax()
    {
        return _silver > 0 && _silver == Max;
    }
}
