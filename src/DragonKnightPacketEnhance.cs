/// <summary>
/// Tells a target of a round that a friendly skill has reached it; Result is what it got.
/// </summary>
public class DragonKnightPacketEnhance : DragonKnightPacket
{
    public RoundResult Result;

    public DragonKnightPacketEnhance(int guid, long playerId, RoundResult result) : base(guid, playerId)
    {
        Result = result;
    }
}
