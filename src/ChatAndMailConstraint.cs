using System.Collections;

/// <summary>
/// The server's limits on who may chat and send mail: the city level a player needs for each. They
/// come with the login payload and again by push when the server changes them.
/// </summary>
public class ChatAndMailConstraint
{
    private const string PUSH_ACTION = "chat_mail_constraint";

    private static ChatAndMailConstraint _instance;

    private int _chatLevelLimit;
    private int _mailLevelLimit;

    public static ChatAndMailConstraint Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ChatAndMailConstraint();
            }
            return _instance;
        }
    }

    /// <summary>Listens for the server's changes of the limits.</summary>
    public void Initialize()
    {
        MessageHub.inst.GetPortByAction(PUSH_ACTION).RemoveEvent(OnPushConstraint);
        MessageHub.inst.GetPortByAction(PUSH_ACTION).AddEvent(OnPushConstraint);
    }

    /// <summary>Takes the limits present in data; absent ones keep their value.</summary>
    public void Decode(Hashtable data)
    {
        DB.DatabaseTools.UpdateData(data, "chat_level_limit", ref _chatLevelLimit);
        DB.DatabaseTools.UpdateData(data, "mail_level_limit", ref _mailLevelLimit);
    }

    private void OnPushConstraint(object data)
    {
        Hashtable ht = data as Hashtable;
        if (ht != null)
        {
            Decode(ht);
        }
    }
}
