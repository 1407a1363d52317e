/*
 * Keeps the client's alliance-war state for the signed-in player and wraps the server calls for
 * it, through one lazily created shared instance. Initialize subscribes to server pushes and a
 * once-per-second tick that write group ids and end times into PlayerData and the activity's fight
 * window, and Dispose must remove the same handlers. Request methods send "AC:" actions and pass
 * results back through callbacks, while the user score, claimed reward ids and track data stay
 * cached here for the reward popup and items to read. Check methods compare those group ids and
 * times against server time, and GotoTarget, GotoBack and GetInvadePosition first pass the
 * CheckTeleport gate.
 */
using DB;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceWarPayload
{
    /// <summary>
    /// Raised after LoadUserScoreRewardInfo has stored a new score and claimed list;
    /// AllianceWarScoreRewardPopup subscribes while it is shown.
    /// </summary>
    public event System.Action OnUserScoreReady;
    /// <summary>
    /// Per-user preference key whose value 1 means the ore info hint has been dismissed.
    /// </summary>
    private const string ALLIANCE_WAR_ORE_SHOW_PREFIX = "ac_ore_show";
    private const string ALLIANCE_WAR_TRACKED_ALLIANCE_ID = "alliance_war_tracked_alliance_id";
    private static AllianceWarPayload _instance;

    /// <summary>
    /// Created on first access; every caller shares this object and the cached score, reward list
    /// and track data in it.
    /// </summary>
    public static AllianceWarPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AllianceWarPayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Set only by GetInvadePosition, just before it sends the invade request.
    /// </summary>
    public long CurOppAllianceId
    {
        get { return _curOppAllianceId; }
    }

    /// <summary>
    /// Minimum stronghold level needed for alliance-war teleports; falls back to 1 when the config
    /// row is missing.
    /// </summary>
    public int AllianceWarEntryLevel
    {
        get
        {
            var gameConfigInfo = ConfigManager.inst.DB_GameConfig.GetData("alliance_warfare_stronghold_lvl_min");
            if (gameConfigInfo != null)
            {
                return gameConfigInfo.ValueInt;
            }
            return 1;
        }
    }

    /// <summary>
    /// Created on first use so that LoadTrack and StartTrack always have an object to decode into.
    /// </summary>
    public AllianceWarTrackData TrackData
    {
        get
        {
            if (_trackData == null)
            {
                _trackData = new AllianceWarTrackData();
            }
            return _trackData;
        }
    }

    public long UserScore
    {
        get { return _userScore; }
    }

    /// <summary>
    /// Reward ids the server reports as received, stored as strings; AllianceWarScoreRewardItem
    /// also clears and refills this same list after a claim.
    /// </summary>
    public List<string> CliamedRewardList
    {
        get { return _claimedRewardList; }
    }

    private long _curOppAllianceId;
    private AllianceWarTrackData _trackData;
    private long _userScore;
    private readonly List<string> _claimedRewardList = new List<string>();

    /// <summary>
    /// Call once and pair it with Dispose; calling it a second time without Dispose would add every
    /// handler and the tick subscription again, so each push would be handled twice.
    /// </summary>
    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("alliance_warfare_over").AddEvent(OnAllianceWarOverPush);
        MessageHub.inst.GetPortByAction("ac_grouping_finished").AddEvent(OnAllianceWarGroupingFinished);
        MessageHub.inst.GetPortByAction("alliance_warfare_force_close").AddEvent(OnAllianceWarForceClosed);

        Oscillator.Instance.secondEvent += OnSecondTick;

        IsInAllianceWarTeleport = false;

    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("alliance_warfare_over").RemoveEvent(OnAllianceWarOverPush);
        MessageHub.inst.GetPortByAction("ac_grouping_finished").RemoveEvent(OnAllianceWarGroupingFinished);
        MessageHub.inst.GetPortByAction("alliance_warfare_force_close").RemoveEvent(OnAllianceWarForceClosed);

        Oscillator.Instance.secondEvent -= OnSecondTick;
    }

    /// <summary>
    /// A war-over push ignores its payload and schedules a Lite-mode restart of the game, which
    /// reloads state instead of patching it here.
    /// </summary>
    private void OnAllianceWarOverPush(object data)
    {
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
    }

    /// <summary>
    /// Clears the player's and alliance's war membership and the fight window, then publishes
    /// changes so listeners on user and alliance data refresh; nothing is cleared when userData is
    /// null.
    /// </summary>
    private void OnAllianceWarForceClosed(object data)
    {
        var userData = PlayerData.inst.userData;
        if (userData != null)
        {
            userData.AcGroupId = 0;
            userData.AcAllianceId = 0;
            userData.AcEndTime = 0;
            ActivityManager.Intance.allianceWar.FightStartTime = 0;
            ActivityManager.Intance.allianceWar.FightEndTime = 0;
            DBManager.inst.DB_User.Publish_OnDataChanged(userData.uid);

            var allianceData = PlayerData.inst.allianceData;
            if (allianceData != null)
            {
                allianceData.AcGroupId = 0;
                allianceData.AcRegisterTime = 0;
                DBManager.inst.DB_Alliance.Publish_OnDataChanged(allianceData.allianceId);
            }
        }
    }

    /// <summary>
    /// Applies the group assignment only when all three keys are present; an unparsable value
    /// becomes 0 because TryParse writes 0 on failure.
    /// </summary>
    private void OnAllianceWarGroupingFinished(object data)
    {
        var table = data as Hashtable;
        if (table != null && table.ContainsKey("fight_start_time") &&
            table.ContainsKey("fight_end_time") && table.ContainsKey("ac_group_id"))
        {
            long startTime;
            long.TryParse(table["fight_start_time"].ToString(), out startTime);
            long endTime;
            long.TryParse(table["fight_end_time"].ToString(), out endTime);
            long groupId;
            long.TryParse(table["ac_group_id"].ToString(), out groupId);

            var userData = PlayerData.inst.userData;
            if (userData != null)
            {
                userData.AcGroupId = groupId;
                // The war alliance is taken from the player's alliance at the moment grouping
                // finishes.
                userData.AcAllianceId = PlayerData.inst.userData.allianceId;
                userData.AcEndTime = endTime;

                var allianceData = PlayerData.inst.allianceData;
                if (allianceData != null)
                {
                    // Only user data is published below, so listeners on alliance data are not
                    // notified of this group id.
                    allianceData.AcGroupId = userData.AcGroupId;
                }
                ActivityManager.Intance.allianceWar.FightStartTime = startTime;
                ActivityManager.Intance.allianceWar.FightEndTime = endTime;
                DBManager.inst.DB_User.Publish_OnDataChanged(userData.uid);
            }
        }
    }

    /// <summary>
    /// Ends membership locally once the end time passes: with AcEndTime 1000 and server time 1000,
    /// time is 0 and the group, alliance and end time are reset. The fight window and alliance data
    /// are left as they are.
    /// </summary>
    protected void OnSecondTick(int delta)
    {
        var userData = PlayerData.inst.userData;
        if (userData != null && userData.AcGroupId != 0)
        {
            long time = PlayerData.inst.userData.AcEndTime - NetServerTime.inst.ServerTimestamp;
            if (time <= 0)
            {
                userData.AcGroupId = 0;
                userData.AcAllianceId = 0;
                userData.AcEndTime = 0;
                DBManager.inst.DB_User.Publish_OnDataChanged(userData.uid);
            }
        }
    }

    public void SetTrackedAlliance(long allianceId)
    {
        // Stored per user, so another account on the same device reads its own value.
        PlayerPrefsEx.SetStringByUid(ALLIANCE_WAR_TRACKED_ALLIANCE_ID, allianceId.ToString());
    }

    public long GetTrackedAllianceId()
    {
        // Returns 0 when nothing was saved or the stored text does not parse.
        string idStr = PlayerPrefsEx.GetStringByUid(ALLIANCE_WAR_TRACKED_ALLIANCE_ID, string.Empty);
        long id = 0;
        long.TryParse(idStr, out id);
        return id;
    }

    public bool IsAllianceWarStarted
    {
        // When FightStartTime is 0, as after a force close, any positive server time makes this
        // true.
        get { return NetServerTime.inst.ServerTimestamp >= ActivityManager.Intance.allianceWar.FightStartTime; }
    }

    /// <summary>
    /// Type 1 is the alliance-cannot-join message and type 2 the player-cannot-join message; any
    /// other type shows nothing.
    /// </summary>
    public void ShowAllianceJoinToast(int type)
    {
        string content = string.Empty;
        switch (type)
        {
            case 1:
                content = Utils.XLAT("toast_alliance_warfare_alliance_cannot_join");
                break;
            case 2:
                content = Utils.XLAT("toast_alliance_warfare_player_cannot_join");
                break;
        }
        if (!string.IsNullOrEmpty(content))
        {
            UIManager.inst.toast.Show(content, null, 3f, true);
        }
    }

    /// <summary>
    /// Type 1 is leaving and type 2 is kicking; any other type opens the box without content.
    /// </summary>
    public void ShowAllianceQuitConfirm(int type, System.Action noCallback = null, System.Action yesCallback = null)
    {
        var param = new MessageBoxWith2Buttons.Parameter();
        param.title = Utils.XLAT("id_uppercase_confirm");
        param.yes = Utils.XLAT("id_uppercase_okay");
        param.no = Utils.XLAT("id_uppercase_cancel");
        switch (type)
        {
            case 1:
                param.content = Utils.XLAT("alliance_warfare_leave__alliance_description");
                break;
            case 2:
                param.content = Utils.XLAT("alliance_warfare_kick_alliance_description");
                break;
        }
        param.noCallback = noCallback;
        param.yesCallback = yesCallback;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    /// <summary>
    /// The popup opens only after a successful LoadTrack, so it finds TrackData already decoded.
    /// </summary>
    public void ShowAllianceTrack(long oppAllianceId)
    {
        AllianceWarPayload.Instance.LoadTrack(oppAllianceId, (ret, data) =>
        {
            if (ret)
            {
                UIManager.inst.OpenPopup("AllianceWar/AllianceWarTrackPopup", new AllianceWarTrackPopup.Parameter() { oppAllianceId = oppAllianceId });
            }
        });
    }

    /// <summary>
    /// The callback and OnUserScoreReady fire only on a successful reply that is a Hashtable. A
    /// missing "score" keeps the old score, and a missing "received" keeps the old claimed list.
    /// </summary>
    public void LoadUserScoreRewardInfo(System.Action callback = null)
    {
        MessageHub.inst.GetPortByAction("AC:getUserScoreRewardInfo").SendLoader(null, delegate (bool ret, object data)
        {
            if (!ret)
            {
                return;
            }

            var hashtable = data as Hashtable;
            if (hashtable == null)
            {
                return;
            }

            if (hashtable.ContainsKey("score") && hashtable["score"] != null)
            {
                long.TryParse(hashtable["score"].ToString(), out _userScore);
            }

            if (hashtable.ContainsKey("received") && hashtable["received"] != null)
            {
                var alliances = hashtable["received"] as ArrayList;
                _claimedRewardList.Clear();

                // Each received reward id is stored as its string form, to match the string ids
                // that AllianceWarScoreRewardItem looks up.
                foreach (var riviveTileIndex in alliances)
                {
                    _claimedRewardList.Add(riviveTileIndex.ToString());
                }
            }

            if (OnUserScoreReady != null)
            {
                OnUserScoreReady();
            }

            if (callback != null)
            {
                callback();
            }
        }, true, false);
    }

    /// <summary>
    /// Always invokes the callback, with an empty list when the request fails or the reply lacks
    /// "track_alliance_id". Ids are deduplicated, and unparsable entries become 0.
    /// </summary>
    public void LoadTrackedAlliance(System.Action<List<long>> callback = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", PlayerData.inst.uid);
        var tmpTrackedAllianceIdList = new List<long>();
        MessageHub.inst.GetPortByAction("AC:loadTrackedAlliance").SendRequest(data, delegate (bool ret, object orgData)
        {
            if (ret && orgData != null)
            {
                var hashtable = orgData as Hashtable;
                if (hashtable != null && hashtable.ContainsKey("track_alliance_id"))
                {
                    var trackedAllianceIdList = hashtable["track_alliance_id"] as ArrayList;
                    if (trackedAllianceIdList != null)
                    {
                        for (int i = 0; i < trackedAllianceIdList.Count; i++)
                        {
                            long id = 0;
                            long.TryParse(trackedAllianceIdList[i].ToString(), out id);
                            if (!tmpTrackedAllianceIdList.Contains(id))
                            {
                                tmpTrackedAllianceIdList.Add(id);
                            }
                        }
                    }
                }
            }

            if (callback != null)
            {
                callback(tmpTrackedAllianceIdList);
            }
        }, true);
    }

    /// <summary>
    /// On success the reply is decoded into the shared TrackData before the callback receives the
    /// raw reply.
    /// </summary>
    public void LoadTrack(long oppAllianceId, System.Action<bool, object> callback = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", PlayerData.inst.uid);
        data.Add("opp_alliance_id", oppAllianceId);
        MessageHub.inst.GetPortByAction("AC:loadTrack").SendRequest(data, delegate (bool ret, object orgData) {
            if (ret)
            {
                TrackData.Decode(orgData as Hashtable);
            }

            if (callback != null)
            {
                callback(ret, orgData);
            }
        }, true);
    }

    /// <summary>
    /// Same reply handling as LoadTrack, with the track first started on the server.
    /// </summary>
    public void StartTrack(long oppAllianceId, System.Action<bool, object> callback = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", PlayerData.inst.uid);
        data.Add("opp_alliance_id", oppAllianceId);
        MessageHub.inst.GetPortByAction("AC:startTrack").SendRequest(data, delegate (bool ret, object orgData) {
            if (ret)
            {
                TrackData.Decode(orgData as Hashtable);
            }

            if (callback != null)
            {
                callback(ret, orgData);
            }
        }, true);
    }

    #region Checking
    public bool IsForeigner()
    {
        return PlayerData.inst.userData.IsForeigner;
    }

    /// <summary>
    /// For another player the cached DB_User entry is used, and an uncached player counts as not
    /// joined. Joined means in an alliance, a positive group id and server time before AcEndTime;
    /// for example, end time 500 at server time 499 is joined and at 500 is not.
    /// </summary>
    public bool IsPlayerCurrentJoined(long uid = 0)
    {
        //uid == 0 means current player
        if (uid <= 0)
        {
            if (PlayerData.inst.allianceId <= 0)
            {
                return false;
            }
            return PlayerData.inst.userData.AcGroupId > 0 && NetServerTime.inst.ServerTimestamp < PlayerData.inst.userData.AcEndTime;
        }
        else
        {
            var userData = DBManager.inst.DB_User.Get(uid);
            if (userData != null)
            {
                if (userData.allianceId <= 0)
                {
                    return false;
                }
                return userData.AcGroupId > 0 && NetServerTime.inst.ServerTimestamp < userData.AcEndTime;
            }
            return false;
        }
    }

    /// <summary>
    /// An id of 0 or less means the player's own alliance. If that alliance data is null, the
    /// lookup falls through to DB_Alliance with the given id.
    /// </summary>
    public bool IsAllianceCurrentJoined(long allianceId = 0)
    {
        if (allianceId <= 0 && PlayerData.inst.allianceData != null)
        {
            return PlayerData.inst.allianceData.AcGroupId > 0;
        }
        else
        {
            var allianceData = DBManager.inst.DB_Alliance.Get(allianceId);
            if (allianceData != null)
            {
                return allianceData.AcGroupId > 0;
            }
            return false;
        }
    }

    /// <summary>
    /// Only group ids are compared, and either alliance missing from the cache gives false.
    /// </summary>
    public bool IsAllianceInSameGroup(long allianceId1, long allianceId2)
    {
        var alliance1 = DBManager.inst.DB_Alliance.Get(allianceId1);
        var alliance2 = DBManager.inst.DB_Alliance.Get(allianceId2);

        if (alliance1 != null && alliance2 != null && alliance1.AcGroupId == alliance2.AcGroupId)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same kingdom means both cached cities have the same K coordinate.
    /// </summary>
    public bool IsPlayerInSameKingdom(long uid1, long uid2)
    {
        var cityData1 = DBManager.inst.DB_City.Get(uid1);
        var cityData2 = DBManager.inst.DB_City.Get(uid2);

        if (cityData1 != null && cityData2 != null)
        {
            if (cityData1.cityLocation.K == cityData2.cityLocation.K)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region Teleport
    /// <summary>
    /// Set by GotoTarget and reset to false by Initialize.
    /// </summary>
    private bool _isInAllianceWarTeleport;
    public bool IsInAllianceWarTeleport
    {
        get
        {
            return _isInAllianceWarTeleport;
        }
        set
        {
            _isInAllianceWarTeleport = value;
        }
    }

    /// <summary>
    /// Moves the map to the target tile at once, then after 0.5 seconds refreshes that block. Only
    /// if the refresh succeeds is the PVP controller created if needed and told to teleport. The
    /// camera zoom and HUD and touch changes run immediately, before that delayed step.
    /// </summary>
    public void GotoTarget(Coordinate location)
    {
        IsInAllianceWarTeleport = true;
        var tile = new LPTile();
        tile.k = location.K;
        tile.x = location.X;
        tile.y = location.Y;
        LinkerHub.Instance.LHGotoTile(tile);

        Utils.ExecuteInSecs(0.5f, () =>
        {
            Utils.RefreshBlock(location, (ret, data) =>
            {
                if (ret)
                {
                    if (PVPSystem.Instance.Controller == null)
                    {
                        PVPMapData.Initialize();
                        PVPSystem.Instance.Setup(PVPMapData.MapData);
                    }
                    PVPSystem.Instance.Controller.AllianceWarTeleport(location);
                }
            });
        });

        UIManager.inst.tileCamera.StartAutoZoom();
        UIManager.inst.publicHUD.HideHUD();
        UIManager.inst.DisableUI2DTouchAndMouse();
    }

    /// <summary>
    /// Runs the return teleport only when CheckTeleport passes; on failure CheckTeleport has
    /// already shown its toast.
    /// </summary>
    public void GotoBack()
    {
        if (CheckTeleport())
        {
            if (PVPSystem.Instance.Controller == null)
            {
                PVPMapData.Initialize();
                PVPSystem.Instance.Setup(PVPMapData.MapData);
            }
            PVPSystem.Instance.Controller.AllianceWarBackTeleport();
        }
    }

    /// <summary>
    /// If the fight window has ended, including when FightEndTime is 0, only a toast is shown and
    /// no request is sent. The callback runs only for a positive world id that also passes
    /// CheckTeleport.
    /// </summary>
    public void GetInvadePosition(long uid, long oppAllianceId, System.Action<bool, Coordinate> callback)
    {
        if (IsFightStateEnd)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_kingdom_no_opponents"), null, 3f, true);
            return;
        }

        _curOppAllianceId = oppAllianceId;
        Hashtable data = new Hashtable();
        data.Add("uid", uid);
        data.Add("opp_alliance_id", oppAllianceId);
        MessageHub.inst.GetPortByAction("AC:getPositionForInvade").SendRequest(data, (ret, orgData) =>
        {
            // -1 stays in place for keys missing from the reply, which makes the no-opponents
            // check below show its toast.
            long worldId = -1, mapX = -1, mapY = -1;

            if (ret)
            {
                Hashtable result = orgData as Hashtable;
                if (result != null)
                {
                    DatabaseTools.UpdateData(result, "world_id", ref worldId);
                    DatabaseTools.UpdateData(result, "map_x", ref mapX);
                    DatabaseTools.UpdateData(result, "map_y", ref mapY);

                    if (worldId > 0 && CheckTeleport())
                    {
                        if (callback != null)
                        {
                            callback(ret, new Coordinate(worldId, mapX, mapY));
                        }
                    }
                }
            }

            if (worldId <= 0)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_kingdom_no_opponents"), null, 3f, true);
            }

        }, true);
    }

    /// <summary>
    /// Checks run in order and only the first failing one shows its toast. For example, a
    /// stronghold below the entry level reports the level even when a march is also under way; true
    /// means every check passed.
    /// </summary>
    public bool CheckTeleport()
    {
        if (PlayerData.inst.CityData.mStronghold.mLevel < AllianceWarEntryLevel)
        {
            var dic = new Dictionary<string, string>();
            // The entry level fills the placeholder named "0" in the localized text.
            dic.Add("0", AllianceWarEntryLevel.ToString());
            UIManager.inst.toast.Show(ScriptLocalization.GetWithPara("toast_alliance_level_kingdom_teleport", dic, true), null, 3f, true);
        }
        else if (Utils.IsSomeoneAttackMe())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_fortress_marching"), null, 3f, true);
        }
        else if (Utils.IsMarchInCurrentKingdom())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_troops_kingdom"), null, 3f, true);
        }
        else if (Utils.IsHelpedMarchInEmbassy())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_embassy_reinforcements"), null, 3f, true);
        }
        else
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The reply goes to the callback unchanged; no local state changes here.
    /// </summary>
    public void Enter(long uid, long oppAllianceId, long x, long y, System.Action<bool, object> callback = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", uid);
        data.Add("opp_alliance_id", oppAllianceId);
        data.Add("x", x);
        data.Add("y", y);
        MessageHub.inst.GetPortByAction("AC:enter").SendRequest(data, (ret, orgData) =>
        {
            if (callback != null)
            {
                callback(ret, orgData);
            }
        }, true);
    }

    public void Back(System.Action<bool, object> callback = null)
    {
        // The callback is passed straight through as the response handler.
        MessageHub.inst.GetPortByAction("AC:back").SendRequest(null, callback, true);
    }

    public void PlaceCity(long uid, long x, long y, System.Action<bool, object> callback = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", uid);
        data.Add("x", x);
        data.Add("y", y);
        MessageHub.inst.GetPortByAction("AC:place").SendRequest(data, (ret, orgData) =>
        {
            if (callback != null)
            {
                callback(ret, orgData);
            }
        }, true);
    }
    #endregion

    #region World Marker
    /// <summary>
    /// Only tiles in the player's current world count, and only while the player has a group.
    /// Player tiles are attackable when their owner is in a different war alliance, currently
    /// joined and in the same group. Fortress and temple tiles are decided by IsAllianceWarEnemy.
    /// </summary>
    public bool CanAttackTargetTile(TileData tileData)
    {
        if (tileData.Location.K != PlayerData.inst.userData.current_world_id || PlayerData.inst.userData.AcGroupId == 0)
        {
            return false;
        }

        switch (tileData.TileType)
        {
            case TileType.City:
            case TileType.Camp:
            case TileType.Resource1:
            case TileType.Resource2:
            case TileType.Resource3:
            case TileType.Resource4:
                var userData = tileData.UserData;
                if (userData != null && userData.AcAllianceId != PlayerData.inst.userData.AcAllianceId && AllianceWarPayload.Instance.IsPlayerCurrentJoined(userData.uid) &&
                    userData.AcGroupId == PlayerData.inst.userData.AcGroupId)
                {
                    return true;
                }
                break;
            case TileType.AllianceFortress:
            case TileType.AllianceTemple:
                if (IsAllianceWarEnemy(tileData))
                {
                    return true;
                }
                break;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// City tiles are owned through AllianceID and other tiles through BuildingAllianceID; the
    /// owner must not be the player's alliance and must share a group with the player's war
    /// alliance.
    /// </summary>
    public bool IsAllianceWarEnemy(TileData tileData)
    {
        long buildAllianceId = tileData.AllianceID;
        if (tileData.TileType != TileType.City)
        {
            buildAllianceId = tileData.BuildingAllianceID;
        }

        bool ret = IsAllianceCurrentJoined() && buildAllianceId != PlayerData.inst.allianceId && AllianceWarPayload.Instance.IsAllianceInSameGroup(buildAllianceId, PlayerData.inst.userData.AcAllianceId);
        return ret;
    }
    #endregion

    #region Group Ore
    public void SetNoOreInfoHint(long allianceId, long buildingId)
    {
        // Once this flag is 1, IsOreInfoHintShow returns false for this user.
        PlayerPrefsEx.SetIntByUid(ALLIANCE_WAR_ORE_SHOW_PREFIX, 1);
    }

    public bool IsOreInfoHintShow(long allianceId, long buildingId)
    {
        int show = PlayerPrefsEx.GetIntByUid(ALLIANCE_WAR_ORE_SHOW_PREFIX, 0);
        return show == 0;
    }

    public bool IsFightStateEnd
    {
        get { return NetServerTime.inst.ServerTimestamp >= ActivityManager.Intance.allianceWar.FightEndTime; }
    }

    /// <summary>
    /// Shows or hides the "Icon_ore" child, and does nothing if root has no such child.
    /// </summary>
    public void SetAcFlag(Transform root, bool isAC)
    {
        Transform iconScale = root.Find("Icon_ore");
        if (iconScale)
            NGUITools.SetActive(iconScale.gameObject, isAC);
    }

    public void RequestGroupOreInfo(long allianceID, System.Action callback)
    {
        Hashtable ht = Utils.Hash(
         "alliance_id", allianceID
        );
        // The callback runs whatever the result, and takes no reply data.
        RequestManager.inst.SendRequest("AC:loadGroupOreInfo", ht, (result, data) =>
        {
            UnityEngine.Debug.LogError(Utils.Object2Json(data));
            if (callback != null)
                callback();
        }, true);
    }
    #endregion
}
