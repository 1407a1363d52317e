/// <summary>
/// Sent by the trigger when its normal attack lands; the manager then plays the round's hits on the targets.
/// </summary>
public class DragonKnightPacketHit : DragonKnightPacket
{
    public DragonKnightPacketHit(long playerId) : base(playerId)
    {
    }
}
