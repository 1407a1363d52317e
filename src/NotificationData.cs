/// <summary>
/// A local notification to schedule: which config row it comes from (ID, empty for one made in
/// code), what it shows and plays, what a tap opens (Data, JSON) and in how many seconds it fires.
/// </summary>
public class NotificationData
{
    public string ID = string.Empty;
    public string MessageName = string.Empty;
    public string MessageTitle = string.Empty;
    public string Message = string.Empty;
    public string SoundName = string.Empty;
    public string Data;
    public int RemainTime;
}
