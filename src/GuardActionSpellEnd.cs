/// <summary>
/// The end of the spell clip: tells the battle manager the caster is done.
/// </summary>
public class GuardActionSpellEnd : GuardAction
{
    public override void Process(RoundPlayer player)
    {
        base.Process(player);
        BattleManager.Instance.SendPacket(new DragonKnightPacketFinish(player.PlayerId));
    }
}
