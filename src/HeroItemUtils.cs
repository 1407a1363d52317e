/// <summary>
/// Helpers for the equipment screens.
/// </summary>
public static class HeroItemUtils
{
    /// <summary>
    /// The equipment type of a type tab. Tab 0 lists the held scrolls; tabs 1 to 6 list the types
    /// in HeroItemType's order, in the hero's and the dragon knight's screens alike.
    /// </summary>
    public static HeroItemType GetItemTypeByIndex(int index, BagType bagType)
    {
        return (HeroItemType)index;
    }
}
