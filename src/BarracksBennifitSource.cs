/// <summary>
/// Sources of a barracks benefit, with explicit values 0 through 3.
/// </summary>
public enum BarracksBennifitSource
{
    HERO_SKILL      = 0,
    RESEARCH        = 1,
    BUILDING        = 2,
    OTHERS          = 3
}
