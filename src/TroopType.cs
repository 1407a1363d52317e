/// <summary>
/// Troop classes are 0 to 4 and count is five; class_trap and invalid sit past it.
/// </summary>
public enum TroopType
{
    class_infantry = 0,
    class_ranged = 1,
    class_cavalry = 2,
    class_artyclose = 3,
    class_artyfar = 4,
    count = 5,
    class_trap = 6,
    invalid = 7,
}
