/// <summary>
/// The burning of a city's walls after a lost defense.
/// </summary>
public static partial class AllianceBuildUtils
{
    /// <summary>
    /// The wall defense a burning city loses each second (game config "burning_speed").
    /// </summary>
    public static double BurningSpeedInSecond
    {
        get { return ConfigManager.inst.DB_GameConfig.GetDoubleValue("burning_speed", 0); }
    }
}
