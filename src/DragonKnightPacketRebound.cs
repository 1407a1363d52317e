/// <summary>
/// Tells the trigger of a round what the target's rebound did to it; the first argument is the round's id.
/// </summary>
public class DragonKnightPacketRebound : DragonKnightPacket
{
    public RoundResult Result;

    public DragonKnightPacketRebound(int guid, long playerId, RoundResult result) : base(guid, playerId)
    {
        Result = result;
    }
}
