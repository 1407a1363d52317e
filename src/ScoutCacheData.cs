/*
 * Caches a tile's latest scout report. Decode stores the scout time and mail id and drops any
 * cached mail, and SetMailData fills in the mail body later. HasAvailableScoutReport tells whether
 * the report is recent enough to show.
 */
using UnityEngine;
using System.Collections;
using DB;

public class ScoutCacheData
{
    public struct Params
    {
        public const string SCOUT_TIME = "time";
        public const string MAIL_ID = "mail_id";
        public const string MAIL = "mail";
    }

    public long ScoutTime { get { return _scoutTime; } }
    private long _scoutTime = 0;

    public long MailId { get { return _mailId; } }
    private long _mailId = 0;

    public Hashtable MailData { get { return _mailData; } }
    private Hashtable _mailData = new Hashtable();

    public bool IsMailRead { get; set; }

    public bool HasAvailableScoutReport
    {
        get
        {
            // Recent means less than 600 behind the server timestamp: a tile scouted at 1000 is
            // available until 1599 and not at 1600.
            return NetServerTime.inst.ServerTimestamp - _scoutTime < 600;
        }
    }

    public void Decode(Hashtable data)
    {
        if (data == null)
        {
            _scoutTime = 0;
            _mailId = 0;
        }
        else
        {
            DatabaseTools.UpdateData(data, Params.SCOUT_TIME, ref _scoutTime);
            DatabaseTools.UpdateData(data, Params.MAIL_ID, ref _mailId);
        }

        // The cache is cleared on every decode, even a null one, so a new report's mail must be
        // fetched again.
        _mailData.Clear();
    }

    public void SetMailData(Hashtable data)
    {
        // Data without a mail key leaves the cached mail untouched.
        if (data != null && data.ContainsKey(Params.MAIL))
        {
            DatabaseTools.CheckAndParseOrgData(data[Params.MAIL], out _mailData);
        }
    }
}
