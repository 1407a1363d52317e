/// <summary>
/// The spell clip's hit frame: tells the battle manager the skill has landed.
/// </summary>
public class GuardActionSpellHit : GuardAction
{
    public override void Process(RoundPlayer player)
    {
        base.Process(player);
        BattleManager.Instance.SendPacket(new DragonKnightPacketSpellHit(player.PlayerId));
    }
}
