/// <summary>
/// The server's settings for checking chat and mail text: whether mail and RTM chat go through the
/// check, and the check services' URLs (from the login payload).
/// </summary>
public class MsgService
{
    private static MsgService _instance;

    public static MsgService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MsgService();
            }
            return _instance;
        }
    }

    public bool MsgCheckFilter { get; set; }

    public bool RTMFilter { get; set; }

    public string MsgCheckUrl { get; set; }

    public string RTMCheckUrl { get; set; }
}
