/// <summary>
/// The customer-support service: its settings from the login payload (ai_help) and the player it
/// serves. The support SDK itself is not part of this build.
/// </summary>
public class AIhelpService
{
    private static AIhelpService _instance;

    private string _appKey;
    private string _domain;
    private string _appId;
    private string _level;
    private bool _enabled;

    private string _userName;
    private string _userId;
    private string _tags;
    private string _server;
    private string _language;

    public static AIhelpService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AIhelpService();
            }
            return _instance;
        }
    }

    /// <summary>busSwitch turns the service on or off.</summary>
    public void Init(string appKey, string domain, string appId, string level, bool busSwitch)
    {
        _appKey = appKey;
        _domain = domain;
        _appId = appId;
        _level = level;
        _enabled = busSwitch;
        D.warn(string.Format("[AIhelpService] init app {0} at {1}, level {2}, on {3}", _appId, _domain, _level, _enabled));
    }

    public void SetData(string userName, string userID, string tags, string server, string language)
    {
        _userName = userName;
        _userId = userID;
        _tags = tags;
        _server = server;
        _language = language;
    }

    /// <summary>Forgets the player, e.g. before a player who could not log in contacts support.</summary>
    public void Reset()
    {
        _userName = null;
        _userId = null;
        _tags = null;
        _server = null;
        _language = null;
    }
}
