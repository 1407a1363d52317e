using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The throne invasion as the server sends it: when the war starts and ends, when the invading
/// kingdoms change next, and the kingdoms taking part, each with the time its own phase ends.
/// </summary>
public class KingdomWarActivityData
{
    public class KingdomInfo
    {
        public long KingdomId;
        public string KingdomName = string.Empty;
        /// <summary>
        /// When the kingdom's current phase ends, in server seconds.
        /// </summary>
        public long EndTime;

        public void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "world_id", ref KingdomId);
            DatabaseTools.UpdateData(data, "name", ref KingdomName);
            DatabaseTools.UpdateData(data, "end_time", ref EndTime);
            if (string.IsNullOrEmpty(KingdomName))
                KingdomName = "K" + KingdomId;
        }

        /// <summary>
        /// The time left in the kingdom's phase, as the row shows it each second.
        /// </summary>
        public string GetContent()
        {
            long left = EndTime - NetServerTime.inst.ServerTimestamp;
            return Utils.FormatTime(left > 0 ? left : 0, true, false, true);
        }
    }

    public long StartTime;
    public long EndTime;
    public long ChangeTime;
    public List<KingdomInfo> Datas = new List<KingdomInfo>();

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "start_time", ref StartTime);
        DatabaseTools.UpdateData(data, "end_time", ref EndTime);
        DatabaseTools.UpdateData(data, "change_time", ref ChangeTime);
        ArrayList kingdoms = data["kingdoms"] as ArrayList;
        if (kingdoms != null)
        {
            Datas.Clear();
            for (int i = 0; i < kingdoms.Count; i++)
            {
                Hashtable row = kingdoms[i] as Hashtable;
                if (row == null)
                    continue;
                KingdomInfo info = new KingdomInfo();
                info.Decode(row);
                Datas.Add(info);
            }
        }
    }

    /// <summary>
    /// No war announced: the server sent no schedule.
    /// </summary>
    public bool IsEmpty()
    {
        return StartTime <= 0 || EndTime <= 0;
    }

    public bool IsInWar
    {
        get
        {
            long now = NetServerTime.inst.ServerTimestamp;
            return now >= StartTime && now < EndTime;
        }
    }

    /// <summary>
    /// In the war, the time until the invading kingdoms change; before it, until it starts.
    /// </summary>
    public long RemainTime
    {
        get
        {
            long now = NetServerTime.inst.ServerTimestamp;
            return IsInWar ? ChangeTime - now : StartTime - now;
        }
    }
}
