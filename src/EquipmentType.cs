/// <summary>
/// Equipment owner kinds: PLAYER as 0 and DRAGON_KNIGHT as 1.
/// </summary>
public enum EquipmentType
{
    PLAYER,
    DRAGON_KNIGHT
}
