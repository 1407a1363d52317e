/// <summary>
/// Boost categories, with none as the last value, 4.
/// </summary>
public enum BoostCategory
{
    battle,
    economy,
    general,
    alliancetemple,
    none
}
