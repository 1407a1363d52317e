/*
 * Plain holder for mail query filters with no logic of its own; the MailQueryArgs enum has one
 * member per filter, and TypeList pairs with validTypes.
 */
using System.Collections.Generic;

public class MailQueryArg
{
    public bool readStatus;
    public bool favStatus;
    public long startId;
    public int retrievalLimit;
    public string subject;
    public string fromUID;
    public string toUID;
    public long startCtime;
    public int mailState;
    /// <summary>
    /// Initialised to an empty list, as validTypes is too.
    /// </summary>
    public List<MailQueryArg.MailQueryArgs> activeArguments = new List<MailQueryArg.MailQueryArgs>();
    public List<MailType> validTypes = new List<MailType>();

    public enum MailQueryArgs
    {
        TypeList = 0,
        ReadStatus = 1,
        FavStatus = 2,
        StartMailId = 3,
        RetrievalLimit = 4,
        Subject = 5,
        FromUID = 6,
        ToUID = 7,
        StartCtime = 8,
        MailState = 9,
    }
}
