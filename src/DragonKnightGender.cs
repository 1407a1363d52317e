/// <summary>
/// Dragon knight gender, with Unknown as -1 below Female 0 and Male 1.
/// </summary>
public enum DragonKnightGender
{
    Unknown     = -1,
    Female      = 0,
    Male        = 1
}
