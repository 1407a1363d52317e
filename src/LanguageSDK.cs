/// <summary>
/// Language reported with the publisher SDK's analytics events.
/// </summary>
public class LanguageSDK
{
    private static LanguageSDK _instance;

    public static LanguageSDK Instance
    {
        get
        {
            if (_instance == null)
                _instance = new LanguageSDK();
            return _instance;
        }
    }

    /// <summary>
    /// Empty until SetBiLanguage runs.
    /// </summary>
    public string BiLanguage { get; private set; } = string.Empty;

    /// <summary>
    /// With useGameLanguage the events are tagged with the language the game is played in,
    /// otherwise with the device language.
    /// </summary>
    public void SetBiLanguage(bool useGameLanguage)
    {
        if (useGameLanguage)
            BiLanguage = Language.Instance.GetLocalizationLanguage();
        else
            BiLanguage = Ixnelix.IxnelixSdkUtils.Instance.GetLanguage();
    }
}
