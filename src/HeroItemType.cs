/// <summary>
/// Hero item slots 1 to 6; COUNT is 7, one past the last slot.
/// </summary>
public enum HeroItemType
{
    ARMOR = 1,
    GREAVES = 2,
    HELMET = 3,
    WEAPON = 4,
    NECKLACE = 5,
    RING = 6,
    COUNT = 7
};
