/// <summary>
/// Sign-in to Google Play Games (achievements). The Play Games service is not part of this build:
/// sign-in is refused and the player stays signed out.
/// </summary>
public class GooglePlayGameManager
{
    private static GooglePlayGameManager _instance;

    public static GooglePlayGameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GooglePlayGameManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Whether achievements are reported to Play Games: never, the service is not in this build.
    /// </summary>
    public static bool FunctionEnabled
    {
        get { return false; }
    }

    public void ReportAllAchievement()
    {
        D.warn("[GooglePlayGameManager] Play Games achievements are not available");
    }

    public void Login()
    {
        D.warn("[GooglePlayGameManager] Play Games sign-in is not available");
    }
}
