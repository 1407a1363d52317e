/// <summary>
/// Two circle modes, Tile as 0 and Troop as 1.
/// </summary>
public enum CircleMode
{
    Tile,
    Troop
}
