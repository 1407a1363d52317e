/*
 * Keeps the client's state for the cross-kingdom pit event in one lazily created shared instance.
 * Round timing lives in a PitActivityData filled by Decode, while the per-player counters for free
 * returns, speed-ups, teleports and end time are written by SyncAbyssInfo. The timing properties
 * all come from that activity data and the server clock: CanSignup builds on IsLastRound and
 * NextRoundStartTime, which build on CurrentRoundEndTime and CurrentActivityRound. Each
 * screen-opening method sends one server action and opens its dialog or popup only from the
 * success callback, so nothing is shown when a request fails. Costs and limits are read from game
 * configuration again on every access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class PitExplorePayload
{
    /// <summary>
    /// One leaderboard row tagged with the start and end times of its round. Every row built for
    /// one round in ShowPitRankHistory carries the same pair, so the rank container can take its
    /// header from the first row.
    /// </summary>
    public class PitRankDataWithTime
    {
        public int startTime;
        public int endTime;
        public PitRankData pitRankData;

        public PitRankDataWithTime(int startTime, int endTime, PitRankData pitRankData)
        {
            this.startTime = startTime;
            this.endTime = endTime;
            this.pitRankData = pitRankData;
        }
    }

    public class PitRankData
    {
        long _worldId;
        string _name;
        string _acronym;
        float _score;

        public PitRankData()
        {
        }

        public long WorldId
        {
            get { return _worldId; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Acronym
        {
            get { return _acronym; }
        }

        /// <summary>
        /// The stored score is rounded down before it is returned, so 1234.7 is reported as 1234.
        /// </summary>
        public float Score
        {
            get { return Mathf.Floor(_score); }
        }
            
        private class Params
        {
            public const string WORLD_ID = "world_id";
            public const string NAME = "name";
            public const string ACRONYM = "acronym";
            public const string SCORE = "score";
        }

        /// <summary>
        /// A null table leaves the row unchanged, so a list entry that is not a Hashtable in
        /// ShowPitRankHistory still yields a row with default values.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (data == null)
                return;
            DatabaseTools.UpdateData(data, Params.WORLD_ID, ref _worldId);
            DatabaseTools.UpdateData(data, Params.NAME, ref _name);
            DatabaseTools.UpdateData(data, Params.ACRONYM, ref _acronym);
            DatabaseTools.UpdateData(data, Params.SCORE, ref _score);
        }
    }

    /// <summary>
    /// Signup closes once the next round start is this many server-time units away or fewer; see
    /// CanSignup.
    /// </summary>
    private const int PRE_START_LIMIT_TIME = 60;

    #region SINGLETON
    static PitExplorePayload _instance;

    public static PitExplorePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PitExplorePayload();
            }
            return _instance;
        }
    }
    #endregion

    PitActivityData _activityData = new PitActivityData();

    /// <summary>
    /// Free returns home the player still has, as last set by SyncAbyssInfo; while this is above
    /// zero, GetLeavePitCost returns 0.
    /// </summary>
    private long _freeBackCount;

    public long FreeBackCount
    {
        get { return _freeBackCount; }
        set { _freeBackCount = value; }
    }

    public int MaxFreeBackCount
    {
        get
        {
            //GameConfigInfo, name:abyss_backhome_free_times
            int MaxFreeBackCout = 0;
            var gameData = ConfigManager.inst.DB_GameConfig.GetData("abyss_backhome_free_times");
            if (gameData != null)
                MaxFreeBackCout = gameData.ValueInt;
            return MaxFreeBackCout;
        }
    }

    /// <summary>
    /// Leaving costs nothing while FreeBackCount is positive; otherwise it costs the configured
    /// gold amount, or 0 if that config entry is missing.
    /// </summary>
    public int GetLeavePitCost()
    {
        if (FreeBackCount > 0)
            return 0;

        //GameConfigInfo, name:abyss_backhome_cost_gold
        int goldCost = 0;
        var gameData = ConfigManager.inst.DB_GameConfig.GetData("abyss_backhome_cost_gold");
        if (gameData != null)
            goldCost = gameData.ValueInt;
        return goldCost;
    }

    private long _pitEndTime;

    public long PitEndTime
    {
        get { return _pitEndTime; }
        set { _pitEndTime = value;  }
    }

    /// <summary>
    /// Teleports already used, from SyncAbyssInfo; PitTeleportCost looks up the price of the next
    /// one.
    /// </summary>
    private long _pitTeleportTimes;
    public long PitTeleportTimes
    {
        get { return _pitTeleportTimes; }
        set { _pitTeleportTimes = value; }
    }

    /// <summary>
    /// Falls back to 99999 when the config entry is missing, which in effect removes the limit.
    /// </summary>
    public int PitTeleportMaxTimes
    {
        get
        {
            //GameConfigInfo, name:abyss_city_teleport_max_times
            int PitteleportMaxTimes = 99999;
            var gameData = ConfigManager.inst.DB_GameConfig.GetData("abyss_city_teleport_max_times");
            if (gameData != null)
                PitteleportMaxTimes = gameData.ValueInt;
            return PitteleportMaxTimes;
        }
    }

    /// <summary>
    /// Looks up the price of the next teleport by its 1-based ordinal: with 2 teleports used, the
    /// cost table is asked for entry 3.
    /// </summary>
    public long PitTeleportCost
    {
        get
        {
            return  ConfigManager.inst.DB_AbyssTeleport.GetCost(PitTeleportTimes+1);
        }
    }

    /// <summary>
    /// Uses the same scheme as PitTeleportCost, keyed by the number of speed-ups already used plus
    /// one.
    /// </summary>
    public long PitSpeedUpCost
    {
        get
        {
            return  ConfigManager.inst.DB_AbyssSpeedUp.GetCost(PitSpeedUpTimes+1);
        }
    }

    private long _pitSpeedUpTimes;
    public long PitSpeedUpTimes
    {
        get { return _pitSpeedUpTimes; }
        set { _pitSpeedUpTimes = value; }
    }

    public int PitSpeedUpMaxTimes
    {
        get
        {
            //GameConfigInfo, name:abyss_march_speedup_max_times
            int PitSpeedUpMaxTimes = 99999;
            var gameData = ConfigManager.inst.DB_GameConfig.GetData("abyss_march_speedup_max_times");
            if (gameData != null)
                PitSpeedUpMaxTimes = gameData.ValueInt;
            return PitSpeedUpMaxTimes;
        }
    }

    /// <summary>
    /// Read as a double through Value rather than ValueInt, so fractional config values are kept; 0
    /// when the entry is missing.
    /// </summary>
    public double PitSpeedUpPercent
    {
        get
        {
            //GameConfigInfo, name:abyss_march_speedup_percent
            double PitSpeedUpPercent = 0;
            var gameData = ConfigManager.inst.DB_GameConfig.GetData("abyss_march_speedup_percent");
            if (gameData != null)
                PitSpeedUpPercent = gameData.Value;
            return PitSpeedUpPercent;
        }
    }

    public PitActivityData ActivityData
    { 
        get { return _activityData; }
    }

    /// <summary>
    /// 1-based number of the round running now. It is 0 when timing is unset (Duration or StartTime
    /// not positive), before StartTime, or at or after EndTime. Example: StartTime 1000, Duration
    /// 3600 and server time 8300 give (8300 - 1000) / 3600 = 2 by integer division, plus 1, so
    /// round 3.
    /// </summary>
    public long CurrentActivityRound
    {
        get
        {
            return _activityData.Duration <= 0 || _activityData.StartTime <= 0 || NetServerTime.inst.ServerTimestamp < _activityData.StartTime || NetServerTime.inst.ServerTimestamp >= _activityData.EndTime ? 0 :
                (NetServerTime.inst.ServerTimestamp - _activityData.StartTime) / _activityData.Duration + 1;
        }
    }

    /// <summary>
    /// Signup is refused during the last round. Otherwise it opens at RegStartTime and stays open
    /// until the next round start is PRE_START_LIMIT_TIME or less away.
    /// </summary>
    public bool CanSignup
    {
        get
        {
            if (IsLastRound)
                return false;

            return NetServerTime.inst.ServerTimestamp >= _activityData.RegStartTime && NextRoundStartTime - PRE_START_LIMIT_TIME > 0;
        }
    }

    /// <summary>
    /// True only while a round is running and its number equals the Round value of the activity
    /// data; round 0 (no round running) never counts as last.
    /// </summary>
    public bool IsLastRound
    {
        get
        {
            return CurrentActivityRound > 0 && CurrentActivityRound == _activityData.Round;
        }
    }

    /// <summary>
    /// The player counts as signed up when the recorded signup time falls inside [RegStartTime,
    /// RegEndTime); a signup from an earlier registration window falls outside and reads as not
    /// signed up.
    /// </summary>
    public bool CurrentActivitySigned
    {
        get
        {
            return _activityData.CurSignupData.SignupTime >= _activityData.RegStartTime && _activityData.CurSignupData.SignupTime < _activityData.RegEndTime;
        }
    }

    /// <summary>
    /// Time left in the current round by the server clock. With the numbers above (round 3), 3 *
    /// 3600 + 1000 - 8300 = 3500. When no round runs, round 0 makes this StartTime minus now: the
    /// wait before the event starts, and a negative value after it ends.
    /// </summary>
    public long CurrentRoundEndTime
    {
        get { return CurrentActivityRound * _activityData.Duration + _activityData.StartTime - NetServerTime.inst.ServerTimestamp; }
    }

    /// <summary>
    /// During the last round the next start is StartTime + Interval measured from now; in any other
    /// round it is the end of the current round.
    /// </summary>
    public long NextRoundStartTime
    {
        get
        {
            return IsLastRound ? (_activityData.StartTime + _activityData.Interval - NetServerTime.inst.ServerTimestamp) : CurrentRoundEndTime;
        }
    }

    public int NeedGoldAmount2Signup
    {
        get
        {
            //GameConfigInfo, name:abyss_sign_up_cost
            var gameData = ConfigManager.inst.DB_GameConfig.GetData("abyss_sign_up_cost");
            if (gameData != null)
                return gameData.ValueInt;
            else
                return 0;
        }
    }

    public int SignupMaxMembers
    {
        get
        {
            //GameConfigInfo, name:abyss_players_num_max
            var gameData = ConfigManager.inst.DB_GameConfig.GetData("abyss_players_num_max");
            if (gameData != null)
                return gameData.ValueInt;
            else
                return 0;
        }
    }

    /// <summary>
    /// Fetches activity info and decodes it on success. With a callback it uses SendRequest and
    /// always calls back with the result, whether or not the request succeeded; without one it uses
    /// SendLoader and only decodes.
    /// </summary>
    private void RequestServerData(Action<bool,object> callback = null)
    {
        if (null != callback)
        {
            MessageHub.inst.GetPortByAction("Abyss:getActivityInfo").SendRequest(null, (bool ret, object data) =>
            {
                if(ret)
                {
                    Decode(data as Hashtable);
                }

                if (null != callback)
                {
                    callback(ret, data);
                }
            }, true);
        }
        else
        {
            MessageHub.inst.GetPortByAction("Abyss:getActivityInfo").SendLoader(null, (bool ret, object data) =>
            {
                if (ret)
                {
                    Decode(data as Hashtable);
                }
            }, false, false);
        }
        
    }

    /// <summary>
    /// A null table is ignored, so the earlier timing stays in place.
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        _activityData.Decode(data);
    }

    /// <summary>
    /// Refreshes activity timing before opening the details dialog, so the dialog reads current
    /// round data; on failure nothing opens.
    /// </summary>
    public void ShowPitActivityScene()
    {
        RequestServerData((bool ret, object data) => 
        {
            if (ret)
            {
                UI.UIManager.inst.OpenDlg("Pit/PitExploreDetailsDlg", null, true, true, true);
            }
        });
    }

    /// <summary>
    /// The optional callback is not called here; it is handed to the signup popup as
    /// signedCallback.
    /// </summary>
    public void ShowPitSignupScene(Action<bool, object> callback = null)
    {
        MessageHub.inst.GetPortByAction("Abyss:getRegInfo").SendRequest(null, (bool ret, object data) =>
        {
            if (ret)
            {
                Hashtable orgData = data as Hashtable;
                if(orgData != null)
                {
                    long signupCount = 0;
                    // Both collections start empty, so the popup gets an empty member list when
                    // "alliance_users" is missing.
                    ArrayList signupAllianceMembersArrayList = new ArrayList();          List<long> signupAllianceMembers = new List<long>();
                    DatabaseTools.UpdateData(orgData, "reg_num", ref signupCount);
                    if(orgData.ContainsKey("alliance_users"))
                        DatabaseTools.CheckAndParseOrgData(orgData["alliance_users"], out signupAllianceMembersArrayList);
                    if(null != signupAllianceMembersArrayList && signupAllianceMembersArrayList.Count > 0)
                    {
                        for (int i = 0; i < signupAllianceMembersArrayList.Count; ++i)
                        {
                            long memberId = 0;
                            // Each id is parsed from its string form, and an entry that does not
                            // parse becomes 0. The Contains check drops duplicates, so [5, 5, 7]
                            // becomes [5, 7].
                            long.TryParse(signupAllianceMembersArrayList[i].ToString(), out memberId);

                            if (!signupAllianceMembers.Contains(memberId))
                                signupAllianceMembers.Add(memberId);
                        }
                    }
                    UI.UIManager.inst.OpenPopup("Pit/PitExploreSignUpPopup", new PitExploreSignUpPopup.Parameter
                    {
                        signupCount = signupCount,
                        signupAllianceMembers = signupAllianceMembers,
                        signedCallback = callback
                    });
                }
            }
        }, true);
    }

    /// <summary>
    /// Groups past rankings per round, keyed by start time and kept in server order, then opens the
    /// view popup. On success the popup opens even if no group was built.
    /// </summary>
    public void ShowPitRankHistory()
    {
        MessageHub.inst.GetPortByAction("Abyss:getRankHistory").SendRequest(null, (bool ret, object data) =>
        {
            if (ret)
            {
                ArrayList rankList = data as ArrayList;
                List<KeyValuePair<int, List<PitRankDataWithTime>>> groupRankDataList = new List<KeyValuePair<int, List<PitRankDataWithTime>>>();

                if (null != rankList)
                {
                    for (int i = 0; i < rankList.Count; ++i)
                    {
                        Hashtable singleRankData = rankList[i] as Hashtable;
                        if(null != singleRankData)
                        {
                            int startTime = 0;
                            int endTime = 0;

                            // A missing or unparsable time stays 0.
                            if (singleRankData.ContainsKey("start_time"))
                                int.TryParse(singleRankData["start_time"].ToString(), out startTime);
                            if (singleRankData.ContainsKey("end_time"))
                                int.TryParse(singleRankData["end_time"].ToString(), out endTime);

                            ArrayList singleRankDataList = singleRankData["list"] as ArrayList;
                            // Rounds with no rows are left out of the grouping entirely.
                            if (null != singleRankDataList && singleRankDataList.Count > 0)
                            {
                                List<PitRankDataWithTime> pitRankDataList = new List<PitRankDataWithTime>();

                                for (int j = 0; j < singleRankDataList.Count; ++j)
                                {
                                    Hashtable rankData = singleRankDataList[j] as Hashtable;
                                    PitRankData pitRankData = new PitRankData();
                                    pitRankData.Decode(rankData);

                                    // No rank is stored here; the container numbers rows by their
                                    // position in this list.
                                    pitRankDataList.Add(new PitRankDataWithTime(startTime, endTime, pitRankData));
                                }

                                groupRankDataList.Add(new KeyValuePair<int, List<PitRankDataWithTime>>(startTime, pitRankDataList));
                            }
                        }

                    }
                }

                UI.UIManager.inst.OpenPopup("Pit/PitExploreViewRankPopup", new PitExploreViewRankPopup.Parameter
                {
                    rankDataList = groupRankDataList
                });
            }
        }, true);
    }
    /// <summary>
    /// Inside the pit this only switches the client back to the pit map under a cloud transition.
    /// Outside it, the method asks the server to enter and, on success, restarts the game in Lite
    /// mode.
    /// </summary>
    public void EnterPitExplore()
    {
        if (PlayerData.inst.IsInPit)
        {
            // The mode switch happens while the cloud covers the screen, and the map moves to the
            // player's city only after the cloud is poked away.
            UI.UIManager.inst.Cloud.CoverCloud(() =>
            {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PitMode;
                UI.UIManager.inst.Cloud.PokeCloud(() =>
                {
                    PVPSystem.Instance.Map.GotoLocation(PlayerData.inst.playerCityData.cityLocation, false);
                });
            });
            // Runs at once, not after the cloud transition, so the current dialog closes
            // immediately.
            UI.UIManager.inst.CloseDlg();
        }
        else
        {
            // Entry is allowed only from the player's home kingdom: the city's kingdom K must
            // equal the account's world_id.
            if (PlayerData.inst.userData.world_id != PlayerData.inst.CityData.Location.K)
            {
                //当前国家不能进入炼狱之火
                UI.UIManager.inst.toast.Show(Utils.XLAT("exception_2300160"));
                return;
            }
            MessageHub.inst.GetPortByAction("Abyss:enter").SendRequest(null, (bool ret, object data) =>
            {
                if (ret)
                {
                    GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
                }
            },true);
        }
    }

    public void LeavePitExplore()
    {
        if(!PlayerData.inst.IsInPit)
        {
            return;
        }

        UI.UIManager.inst.OpenPopup("Pit/PitGoHomePopup", null);
    }

    /// <summary>
    /// Refreshes the per-player counters while in the pit. Each value is replaced only if its key
    /// is present, so an absent key keeps the last known value instead of resetting it.
    /// </summary>
    public void SyncAbyssInfo()
    {
        if (!PlayerData.inst.IsInPit)
        {
            return;
        }

        MessageHub.inst.GetPortByAction("Abyss:getAbyssInfo").SendLoader(null, (bool ret, object data) =>
        {
            if (ret)
            {
                Hashtable info = data as Hashtable;
                if (info != null)
                {
                    if (info.ContainsKey("free_leave"))
                    {
                        Instance.FreeBackCount = Utils.TryParseLong(info, "free_leave");
                    }

                    if (info.ContainsKey("march_speedup"))
                    {
                        Instance.PitSpeedUpTimes = Utils.TryParseLong(info, "march_speedup");
                    }

                    if (info.ContainsKey("teleport"))
                    {
                        Instance.PitTeleportTimes = Utils.TryParseLong(info, "teleport");
                    }

                    if (info.ContainsKey("end_time"))
                    {
                        Instance.PitEndTime = Utils.TryParseLong(info, "end_time");
                    }
                }

            }
        }, true, false);
    }

}
