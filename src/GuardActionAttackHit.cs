/// <summary>
/// The attack clip's hit frame: tells the battle manager the normal attack has landed.
/// </summary>
public class GuardActionAttackHit : GuardAction
{
    public override void Process(RoundPlayer player)
    {
        base.Process(player);
        BattleManager.Instance.SendPacket(new DragonKnightPacketHit(player.PlayerId));
    }
}
