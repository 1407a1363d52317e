/// <summary>
/// The player's game settings, kept on the device.
/// </summary>
public class SettingManager
{
    private const string ENVIRONMENT_OFF_KEY = "setting_environment_off";
    private const string DALTON_OFF_KEY = "setting_dalton_off";
    private const string MUSIC_OFF_KEY = "setting_music_off";
    private const string SFX_OFF_KEY = "setting_sfx_off";
    private const string PRIORITY_SELECTION_OFF_KEY = "setting_priority_selection_off";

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

    /// <summary>
    /// Whether the colour-blind (Dalton) colours are turned off; they are off until the player
    /// turns them on.
    /// </summary>
    public bool IsDaltonOff
    {
        get { return PlayerPrefsEx.GetInt(DALTON_OFF_KEY, 1) == 1; }
        set
        {
            PlayerPrefsEx.SetInt(DALTON_OFF_KEY, value ? 1 : 0);
            PlayerPrefsEx.Save();
        }
    }

    /// <summary>Whether the background music is turned off; turning it off stops the music playing.</summary>
    public bool IsMusicOff
    {
        get { return PlayerPrefsEx.GetInt(MUSIC_OFF_KEY, 0) == 1; }
        set
        {
            PlayerPrefsEx.SetInt(MUSIC_OFF_KEY, value ? 1 : 0);
            PlayerPrefsEx.Save();
            AudioManager.Instance.RefreshMusic();
        }
    }

    /// <summary>Whether the sound effects are turned off.</summary>
    public bool IsSFXOff
    {
        get { return PlayerPrefsEx.GetInt(SFX_OFF_KEY, 0) == 1; }
        set
        {
            PlayerPrefsEx.SetInt(SFX_OFF_KEY, value ? 1 : 0);
            PlayerPrefsEx.Save();
        }
    }

    /// <summary>
    /// The tap preference on the map where a march and a city overlap: on selects the march, off
    /// the city.
    /// </summary>
    public bool IsPrioritySelectionOff
    {
        get { return PlayerPrefsEx.GetInt(PRIORITY_SELECTION_OFF_KEY, 0) == 1; }
        set
        {
            PlayerPrefsEx.SetInt(PRIORITY_SELECTION_OFF_KEY, value ? 1 : 0);
            PlayerPrefsEx.Save();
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
