/// <summary>
/// Sent by the trigger when its skill lands; the manager then plays the round's hits on the targets.
/// </summary>
public class DragonKnightPacketSpellHit : DragonKnightPacket
{
    public DragonKnightPacketSpellHit(long playerId) : base(playerId)
    {
    }
}
