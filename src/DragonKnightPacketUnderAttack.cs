/// <summary>
/// Tells a target of a round that the attack or the hostile skill has hit it; Result is what it took.
/// </summary>
public class DragonKnightPacketUnderAttack : DragonKnightPacket
{
    public RoundResult Result;

    public DragonKnightPacketUnderAttack(int guid, long playerId, RoundResult result) : base(guid, playerId)
    {
        Result = result;
    }
}
