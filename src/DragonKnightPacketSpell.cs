/// <summary>
/// Tells the trigger of a round to cast SkillId.
/// </summary>
public class DragonKnightPacketSpell : DragonKnightPacket
{
    public long SkillId;

    public bool IsHeal;

    public bool TargetIsEnemy;

    public DragonKnightPacketSpell(int guid, long playerId) : base(guid, playerId)
    {
    }
}
