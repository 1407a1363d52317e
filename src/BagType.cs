/// <summary>
/// Bag kinds Hero, DragonKnight and None, numbered 0 to 2.
/// </summary>
public enum BagType
{
    Hero,
    DragonKnight,
    None
}
