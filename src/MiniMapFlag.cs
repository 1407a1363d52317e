/// <summary>
/// Mini-map marker kinds, implicitly numbered 0 to 5 from Yourself.
/// </summary>
public enum MiniMapFlag
{
    Yourself,
    Leader,
    Member,
    Fortress,
    Enemy,
    EnemyFortress,
}
