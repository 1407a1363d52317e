/// <summary>
/// Tells the trigger of a round to make its normal attack.
/// </summary>
public class DragonKnightPacketAttack : DragonKnightPacket
{
    public DragonKnightPacketAttack(int guid, long playerId) : base(guid, playerId)
    {
    }
}
