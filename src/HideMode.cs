/// <summary>
/// Hide modes; all is 3, the sum of alpha 1 and move 2.
/// </summary>
public enum HideMode
{
    none    = 0,
    alpha   = 1,
    move    = 2,
    all     = 3
}
