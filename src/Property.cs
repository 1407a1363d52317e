/// <summary>
/// Properties of the player that bonuses raise, and the value a base value has with them.
/// </summary>
public class Property
{
    public const string INFANTRY_LOAD = "prop_infantry_load_percent";
    public const string CAVALRY_LOAD = "prop_cavalry_load_percent";
    public const string RANGED_LOAD = "prop_ranged_load_percent";
    public const string ARTYCLOSE_LOAD = "prop_artyclose_load_percent";
    public const string ARTYFAR_LOAD = "prop_artyfar_load_percent";

    /// <summary>
    /// baseValue raised by the player's bonus on the property: 10 with +25% gives 12.5. The bonus
    /// is the player's, whichever hero (heroID) leads the troops.
    /// </summary>
    public static float EffectiveValue(float baseValue, string propertyID, int heroID)
    {
        return baseValue * (1f + DB.DBManager.inst.DB_Local_Benefit.Get(propertyID).total);
    }
}
