/// <summary>
/// A message of a dragon knight battle: the battle manager sends one to a player to make it act
/// (RoundPlayer.Receive), and a player sends one back to tell the manager how far its act has got
/// (BattleManager.SendPacket). GUID is the round the packet belongs to; packets a player sends back
/// carry only the player.
/// </summary>
public class DragonKnightPacket
{
    public int GUID;

    public long PlayerId;

    public DragonKnightPacket(long playerId)
    {
        PlayerId = playerId;
    }

    public DragonKnightPacket(int guid, long playerId)
    {
        GUID = guid;
        PlayerId = playerId;
    }

    public override string ToString()
    {
        return string.Format("[{0}: GUID={1}, PlayerId={2}]", GetType().Name, GUID, PlayerId);
    }
}
