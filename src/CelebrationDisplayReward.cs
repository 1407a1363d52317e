/// <summary>
/// A reward a celebration hero shows in the celebration dialog: the item and its amount.
/// </summary>
public class CelebrationDisplayReward
{
    public long rewardId;
    public int rewardValue;

    public CelebrationDisplayReward(long rewardId, int rewardValue)
    {
        this.rewardId = rewardId;
        this.rewardValue = rewardValue;
    }
}
