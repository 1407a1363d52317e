/*
 * Holds one alliance war tracking result: refresh and end times, who started tracking, the tracked
 * fortress location and one entry per member. Decode clears the earlier state and fills the fields
 * from a server Hashtable, building a TrackMemberData for each entry under "users" keyed by uid.
 * Computed properties combine these fields with server time and game config to give tracking
 * status, the gold cost and the remaining duration in whole hours.
 */
using System.Collections.Generic;
using DB;
using System.Collections;
using System;

public class AllianceWarTrackData
{
	/// <summary>
	/// 3600 seconds, used to round TrackingDuration up to whole hours.
	/// </summary>
	private const int ONE_HOUR_SECONDS = 1 * 60 * 60;
    public class TrackMemberData {
        /// <summary>
        /// With null data every field keeps its default, including uid 0.
        /// </summary>
        public TrackMemberData(long uid, Hashtable data) {
            if (data != null)
            {
                _uid = uid;
                DatabaseTools.UpdateData(data, "name", ref _name);
                DatabaseTools.UpdateData(data, "kxy", ref _kxy);
                DatabaseTools.UpdateData(data, "title", ref _title);
                DatabaseTools.UpdateData(data, "troops_power", ref _power);
                DatabaseTools.UpdateData(data, "portrait", ref _portrait);
            }
        }

        private string _name;
        public string Name => _name;

        private string _kxy;
        /// <summary>
        /// Splits _kxy on ':' and sends the first part to x, the second to y and the third to k.
        /// For example, "10:20:3" gives x 10, y 20, k 3. Any count other than three parts gives -1
        /// for all three, and a part that fails to parse becomes 0 because TryParse sets its out
        /// value to 0.
        /// </summary>
        public Coordinate Location
        {
            get
            {
                long x = -1, y = -1, k = -1;
                if (!string.IsNullOrEmpty(_kxy))
                {
                    string[] parm = _kxy.Split(':');
                    if (parm != null && parm.Length == 3)
                    {
                        long.TryParse(parm[0], out x);
                        long.TryParse(parm[1], out y);
                        long.TryParse(parm[2], out k);
                    }
                }
                return new Coordinate(x, y, k);
            }
        }

        private string _title;
        public string Title => _title;

        private long _power;
        public long Power => _power;

        private long _uid;
        public long Uid => _uid;

        private long _portrait;
        public long Portrait => _portrait;
    }

    private long _lastRefreshTime;
    public long LastRefreshTime => _lastRefreshTime;

    private long _trackEndTime;
    public long TrackEndTime => _trackEndTime;

    private long _nextRefreshTime;
    public long NextRefreshTime => _nextRefreshTime;

    private long _startTrackUid;
    public long StartTrackUid => _startTrackUid;

    private bool _fromCache;
    public bool FromCache => _fromCache;

    private List<TrackMemberData> _memberDataList = new List<TrackMemberData>();
    public List<TrackMemberData> MemberDataList => _memberDataList;

    private string _trackedFortressLocation;
    /// <summary>
    /// Parsed the same way as TrackMemberData.Location: three colon-separated parts, otherwise -1
    /// in each coordinate.
    /// </summary>
    public Coordinate TrackedFortressLocation
    {
        get
        {
            long x = -1, y = -1, k = -1;
            if (!string.IsNullOrEmpty(_trackedFortressLocation))
            {
                string[] parm = _trackedFortressLocation.Split(':');
                if (parm != null && parm.Length == 3)
                {
                    long.TryParse(parm[0], out x);
                    long.TryParse(parm[1], out y);
                    long.TryParse(parm[2], out k);
                }
            }
            return new Coordinate(x, y, k);
        }
    }

    /// <summary>
    /// True while server time is before TrackEndTime; after Clear the end time is 0, so this is
    /// false.
    /// </summary>
    public bool IsTracking => NetServerTime.inst.ServerTimestamp < TrackEndTime;

    /// <summary>
    /// Falls back to 0 when the config entry is missing, which makes IsGoldEnough2Track always
    /// true.
    /// </summary>
    public int TrackCost
    {
        get
        {
            GameConfigInfo gameConfigInfo = ConfigManager.inst.DB_GameConfig.GetData("alliance_warfare_track_cost");
            if (gameConfigInfo != null)
                return gameConfigInfo.ValueInt;
            return 0;
        }
    }

    public bool IsGoldEnough2Track => PlayerData.inst.userData.currency.gold >= TrackCost;

    /// <summary>
    /// While tracking, uses the remaining seconds; otherwise uses the configured full duration. The
    /// result is rounded up to whole hours, so 5400 seconds gives 1 hour plus 1800 left, which
    /// returns 2, and 7200 gives exactly 2. Zero or negative time returns 0.
    /// </summary>
    public long TrackingDuration
    {
        get
        {
            long trackingDuration = TrackEndTime - NetServerTime.inst.ServerTimestamp;
            if (!IsTracking)
            {
                var gameConfig = ConfigManager.inst.DB_GameConfig.GetData("alliance_warfare_track_duration");
                if (gameConfig != null)
                    trackingDuration = gameConfig.ValueInt;
            }
            if (trackingDuration > 0)
            {
                var hour = trackingDuration / ONE_HOUR_SECONDS;
                var left = trackingDuration % ONE_HOUR_SECONDS;
                if (left > 0)
                    return hour + 1;
                return hour;
            }
            return 0;
        }
    }

    private string _startTracker = string.Empty;

    public string StartTracker => _startTracker;

    /// <summary>
    /// A null table keeps the current state; otherwise Clear runs first so timing values and
    /// members from an earlier decode do not survive.
    /// </summary>
    public void Decode(Hashtable data) {
        if (data == null)
            return;
        Clear();

        DatabaseTools.UpdateData(data, "next_refresh_time", ref _nextRefreshTime);
        DatabaseTools.UpdateData(data, "from_cache", ref _fromCache);
        DatabaseTools.UpdateData(data, "track_end_time", ref _trackEndTime);
        DatabaseTools.UpdateData(data, "start_track_uid", ref _startTrackUid);
        DatabaseTools.UpdateData(data, "start_track_name", ref _startTracker);
        DatabaseTools.UpdateData(data, "last_refresh_time", ref _lastRefreshTime);
        DatabaseTools.UpdateData(data, "fortress", ref _trackedFortressLocation);

        if (data.ContainsKey("users")) {
            if (data["users"] != null) {
                Hashtable users = data["users"] as Hashtable;
                if (users != null) {
                    _memberDataList.Clear();
                    // Each key is parsed to a long uid, and a non-numeric key gives uid 0. Values
                    // that are not a Hashtable are skipped.
                    for (IEnumerator k = users.Keys.GetEnumerator(); k.MoveNext();) {
                        long key = 0;
                        long.TryParse(k.Current.ToString(), out key);
                        Hashtable d = users[k.Current.ToString()] as Hashtable;
                        if (d != null) {
                            _memberDataList.Add(new TrackMemberData(key, d));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the timing fields, the tracker uid, the cache flag and the member list; the tracker
    /// name and the fortress string are left as they are.
    /// </summary>
    private void Clear()
    {
        _nextRefreshTime = 0;
        _trackEndTime = 0;
        _startTrackUid = 0;
        _lastRefreshTime = 0;
        _fromCache = false;
        _memberDataList.Clear();
    }

    /// <summary>
    /// A linear search that returns the name of the first member with this uid, or an empty string
    /// when none matches.
    /// </summary>
    public string GetByTrackingName(long uid)
    {
        for (int i = 0; i < MemberDataList.Count; i++)
        {
            if (MemberDataList[i].Uid == uid)
            {
                return MemberDataList[i].Name;
            }
        }
        return string.Empty;
    }
}
