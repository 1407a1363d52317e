/// <summary>
/// The player's game settings, kept on the device.
/// </summary>
public class SettingManager
{
    private const string ENVIRONMENT_OFF_KEY = "setting_environment_off";

    private static SettingManager _instance;

    public static SettingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettingManager();
            }
            return _instance;
        }
    }

    /// <summary>Whether the scenery effects (terrain, weather...) are turned off.</summary>
    public bool IsEnvironmentOff
    {
        get { return PlayerPrefsEx.GetInt(ENVIRONMENT_OFF_KEY, 0) == 1; }
        set
        {
            PlayerPrefsEx.SetInt(ENVIRONMENT_OFF_KEY, value ? 1 : 0);
            PlayerPrefsEx.Save();
        }
    }
}
