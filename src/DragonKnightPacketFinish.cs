/// <summary>
/// Sent by a player when it has finished reacting to the round (hit, enhanced, or done casting).
/// </summary>
public class DragonKnightPacketFinish : DragonKnightPacket
{
    public DragonKnightPacketFinish(long playerId) : base(playerId)
    {
    }
}
