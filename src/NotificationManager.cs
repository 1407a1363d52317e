/*
 * Schedules device notifications through an Android Java bridge and routes taps on received
 * notifications back into the game. SetConfig and SaveSetting keep an on/off value per
 * notification type, and sendCount and sendTime cap how often an id may fire; CanSend applies both
 * before every Android send. Initialize creates the bridge, cancels alarms left from an earlier
 * session and seeds the caps. PushLocalNotification only caches data; Start then sends the cache
 * and builds notifications from current jobs and buildings once, until Clear resets the guard. Tap
 * payloads become a JSON goto string, which LinkerHub dispatches once the engine is ready and no
 * dialog or popup is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB;
using IxnelixGameSafe;
using I2.Loc;
using PureMVC.Interfaces;
using UI;
using UnityEngine;

public class NotificationManager
{
    public static int GAME_ID = 3;
    public static string GAME_KEY = "YOUR_GAME_KEY";
    public static string GAMEOBJECT_NAME = "NotificationManager";
    /// <summary>
    /// JSON link waiting for LinkerHub.Distribute. An empty value means nothing is pending; it is
    /// emptied after dispatch, and also when a tutorial is running.
    /// </summary>
    private string _gotoParam = string.Empty;
    private static NotificationManager _instance = null;

    /// <summary>
    /// Notifications pushed before Start. Start sends and empties them, and Clear also empties
    /// them.
    /// </summary>
    private BetterList<NotificationData> localCaches = new BetterList<NotificationData>();
    private bool isInit = false;

    /// <summary>
    /// Last request code read from the bridge's static REQUEST_CODE after a send. It is persisted
    /// under "notification_request_code" so that Clear can cancel those alarms in a later session.
    /// </summary>
    int ANDRIOD_REQUEST_CODE;
    AndroidJavaObject nativeObj;
    /// <summary>
    /// Notification type mapped to 1 (on) or 0 (off). A type with no entry counts as on.
    /// </summary>
    Dictionary<int, int> settings = new Dictionary<int, int>();
    /// <summary>
    /// Per-id cap on how many sends are allowed. An id with no entry has no limit, and a cap of 0
    /// or less blocks it. sendTime counts the sends already made, but only for capped ids.
    /// </summary>
    Dictionary<string, int> sendCount = new Dictionary<string, int>();
    Dictionary<string, int> sendTime = new Dictionary<string, int>();
    /// <summary>
    /// Extra seconds added to every Android delay. It comes from game config
    /// "notification_delay_time" and stays 0 if that entry is missing.
    /// </summary>
    int delayTime;
    bool notificationsLoaded = false;
    /// <summary>
    /// Set when a goto arrives before GameEngine is ready. The next Initialize then subscribes
    /// OnWindowClear to dispatch it.
    /// </summary>
    bool needToGoto = false;
    public static NotificationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NotificationManager();
            }
            return _instance;
        }
    }

    public NotificationManager()
    {
    }

    /// <summary>
    /// Replaces all settings with the Hashtable's pairs, converting both key and value to int
    /// through DatabaseTools.UpdateData. A result that is not a Hashtable leaves the current
    /// settings untouched.
    /// </summary>
    public void SetConfig(System.Object result)
    {
        Hashtable data = result as Hashtable;
        if (data != null)
        {
            settings.Clear();
            IEnumerator enumerator = data.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int key = 0;
                DatabaseTools.UpdateData(enumerator.Current.ToString(), ref key);
                int value = 0;
                DatabaseTools.UpdateData(data[enumerator.Current].ToString(), ref value);
                settings.Add(key, value);
            }
        }
    }

    /// <summary>
    /// Counts a send only for ids that have an entry in sendCount, so uncapped ids never grow
    /// sendTime.
    /// </summary>
    private void AddSendTimeCount(string id)
    {
        if (sendCount.ContainsKey(id))
        {
            int count = 1;
            if (sendTime.ContainsKey(id))
            {
                sendTime[id] += count;
            }
            else
            {
                sendTime.Add(id, count);
            }
        }
    }

    /// <summary>
    /// Rejects notifications whose RemainTime is already due or past. Passing this check also
    /// records a send against a capped id. For example, with "resource_building_full" capped at 1,
    /// the first call sets sendTime to 1, and the next fails because 1 &lt; 1 is false.
    /// </summary>
    private bool CanSend(NotificationData data)
    {
        if (data.RemainTime <= 0) return false;
        bool can = CheckIDCanSend(data.ID);
        if (can && !string.IsNullOrEmpty(data.ID))
        {
            AddSendTimeCount(data.ID);
        }
        return can;
    }

    private bool CheckIDCanSend(string id)
    {
        // A null or empty id skips both the type switch and the cap, so notifications without an
        // ID are always allowed here.
        if (string.IsNullOrEmpty(id)) {
            return true;
        }

        NotificationStaticInfo staticInfo = ConfigManager.inst.DB_Notifications.GetData(id);

        int type = staticInfo.type;

        // Only a stored value of exactly 0 blocks the type; a missing type or any non-zero value
        // passes.
        if (settings.ContainsKey(type))
        {
            if (settings[type] == 0)
            {
                return false;
            }
        }

        if (sendCount.ContainsKey(id))
        {
            if (sendCount[id] <= 0)
            {
                return false;
            }
            // With no sendTime entry the id has not been sent yet, so a positive cap allows it.
            if (sendTime.ContainsKey(id))
            {
                return sendTime[id] < sendCount[id];
            }
        }
        return true;
    }

    #region Local Methods
    /// <summary>
    /// A stored type counts as open only when its value is 1. Unlike CheckIDCanSend, which blocks
    /// only 0, any other stored value reads as closed here. A type with no entry is open.
    /// </summary>
    public bool IsOpen(int type)
    {
        if (settings.ContainsKey(type))
        {
            return settings[type] == 1;
        }
        return true;
    }

    /// <summary>
    /// Updates the local setting and then posts the whole table to the server as
    /// "player:setNotificationConfig".
    /// </summary>
    public void SaveSetting(int type, bool isOpen)
    {
        int value = isOpen ? 1 : 0;
        if (settings.ContainsKey(type))
        {
            settings[type] = value;
        }
        else
        {
            settings.Add(type, value);
        }
        Hashtable param = new Hashtable();
        Hashtable config = new Hashtable();
        // The request always carries types 1 through 11, filling missing ones with 1 (on). A type
        // outside that range changes the local setting but is not sent.
        for (int i = 1; i <= 11; i++)
        {
            if (settings.ContainsKey(i))
            {
                config.Add(i.ToString(), settings[i]);
            }
            else
            {
                config.Add(i.ToString(), 1);
            }
        }
        param.Add("config", config);
        param.Add("uid", PlayerData.inst.uid);
        RequestManager.inst.SendRequest("player:setNotificationConfig", param, null, false);
    }


    /// <summary>
    /// The request-code reload and the pending-goto subscription run before the isInit check, so
    /// they happen on every call.
    /// </summary>
    public void Initialize()
    {
        ANDRIOD_REQUEST_CODE = PlayerPrefsEx.GetInt("notification_request_code");

        if (needToGoto) {
            needToGoto = false;
            UIManager.inst.OnWindowClear += OnWindowClear;
        }

        if (isInit) return;

        GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("notification_delay_time");
        if (data != null)
        {
            delayTime = data.ValueInt;
        }

        // On iPhone nothing is created, so every later bridge call is skipped on that platform.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android) {
            // The bridge is created and its service started only once per manager instance.
            if (nativeObj == null) {
                nativeObj = new AndroidJavaObject("com.ixnelix.notification.NotificationServiceBridge");
                nativeObj.Call("startNotificationSerivce");
                ANDRIOD_REQUEST_CODE = PlayerPrefsEx.GetInt("notification_request_code");
            }
        }
        // Clear cancels alarms from the stored request code and empties sendCount. The cap for
        // resource_building_full must therefore be added afterwards, or Clear would remove it.
        Clear();
        sendCount.Add("resource_building_full", 1);
    }
    /// <summary>
    /// Pulls any tapped-notification payload from the Android activity, which may set _gotoParam.
    /// It dispatches now if the UI has no dialog or popup open, and otherwise waits for the next
    /// OnWindowClear.
    /// </summary>
    public void CheckNotificationData()
    {
        // if tuotrial is running return
        if (TutorialManager.Instance.IsRunning) return;

        // is there notification parse
        GetActivtyNotifcationData();

        if (UIManager.inst.IsDialogClear && UIManager.inst.IsPopupClear)
        {
            GotoFromNotificationData();
        }
        else
        {
            UIManager.inst.OnWindowClear += OnWindowClear;
        }
    }

    /// <summary>
    /// When a tutorial is running, a pending goto is discarded rather than deferred.
    /// </summary>
    private void GotoFromNotificationData() {
        if (!string.IsNullOrEmpty(_gotoParam)) {
            if (TutorialManager.Instance.IsRunning) {
                _gotoParam = string.Empty;
                return;
            }
            
            LinkerHub.Instance.Distribute(_gotoParam);
            _gotoParam = string.Empty;
        }
    }

    /// <summary>
    /// Unsubscribes itself before dispatching, so each subscription fires once.
    /// </summary>
    void OnWindowClear() {
        UIManager.inst.OnWindowClear -= OnWindowClear;
        GotoFromNotificationData();
    }

    public void PushLocalNotification(NotificationData data)
    {
        //在游戏开始前预先注册需要本地推送的通知消息
        localCaches.Add(data);
    }
    /// <summary>
    /// Builds the data through NotificationFactory from a config id; finishTime is widened to long
    /// for CreateData.
    /// </summary>
    public void PushLocalNotification(string configId, int finishTime, params string[] values)
    {
        NotificationData data = NotificationFactory.Instance.CreateData(configId, finishTime, values);
        PushLocalNotification(data);
    }

    /// <summary>
    /// Cached items are sent and removed first. LoadNotifications then adds the notifications drawn
    /// from game state, and it runs only once until Clear resets notificationsLoaded.
    /// </summary>
    public void Start()
    {
        foreach (var item in localCaches)
        {
            Send(item);
        }
        localCaches.Clear();
        LoadNotifications();
    }

    /// <summary>
    /// Only Android sends anything. On iPhone and every other platform the data is dropped.
    /// </summary>
    protected void Send(NotificationData data)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                break;
            case RuntimePlatform.Android:
                _AndroidSend(data);
                break;
            default: break;
        }
    }

    protected void _AndroidSend(NotificationData data)
    {
        if (CanSend(data))
        {
            if (nativeObj != null) {
                // Positional arguments for the bridge's sendNotification. The last one is the
                // delay in seconds, for example RemainTime 3600 plus delayTime 60 gives 3660.
                object[] objs = new object[] { data.MessageName, data.MessageTitle, data.Message, data.Data, data.SoundName, data.RemainTime + delayTime };
                nativeObj.Call("sendNotification", objs);
                // The request code is refreshed and persisted after each send, so a restart can
                // still cancel the newest alarms.
                ANDRIOD_REQUEST_CODE = nativeObj.GetStatic<int>("REQUEST_CODE");
                PlayerPrefsEx.SetInt("notification_request_code", ANDRIOD_REQUEST_CODE);
            }
        }
    }


    /// <summary>
    /// Appending seven zeros turns a seconds timestamp into 100-nanosecond TimeSpan ticks, since 1
    /// s is 10,000,000 ticks. For example, "60" becomes 600000000 ticks, which is 60 s after the
    /// epoch.
    /// </summary>
    public static DateTime GetTime(string timeStamp)
    {
        // The Unix epoch shifted into the device's local time, so the returned DateTime is local.
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        long lTime = 0;
        DatabaseTools.UpdateData(timeStamp + "0000000", ref lTime);
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }

    /// <summary>
    /// Inverse of GetTime: whole seconds from the local-time epoch, truncated to int.
    /// </summary>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - dateTimeStart).TotalSeconds;
    }

    /// <summary>
    /// Cancels the bridge alarms and resets caches, caps and the load guard through Clear.
    /// </summary>
    public void Stop()
    {
        Clear();
    }

    /// <summary>
    /// Outside the editor, asks the current Unity activity for the data of a tapped local
    /// notification and falls back to GCM data if that is empty. Both branches call
    /// clearNotificationData, so the same payload is not handled twice.
    /// </summary>
    void GetActivtyNotifcationData() {
        if (!Application.isEditor) {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                    string data = jo.Call<string>("getNotificationData");

                    if (string.IsNullOrEmpty(data)) {
                        var gcmdata = jo.Call<string>("getGCMNotificationData");
                        ReviceGCM(gcmdata);
                        jo.Call("clearNotificationData");
                        return;
                    } else {
                        OnReviceNotificationData(data);
                        jo.Call("clearNotificationData");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the "acme" value from GCM JSON and maps "1", "2" and "3" to a building type. Any other
    /// or missing value leaves building empty, and no goto is set.
    /// </summary>
    public void ReviceGCM(string json) {
        if (string.IsNullOrEmpty(json)) {
            return;
        }

        var jdata = Utils.Json2Object(json, true) as Hashtable;

        if (jdata != null && jdata.ContainsKey("acme") && jdata["acme"] != null) {
            var value = jdata["acme"].ToString();
            var building = string.Empty;
            switch (value) {
                case "1":
                building = "valut";
                break;
                case "2":
                building = "reception";
                break;
                case "3":
                building = "black_market";
                break;
                default:break;
            }

            if (!string.IsNullOrEmpty(building)) {
                // content is a JSON object encoded as a string inside the outer JSON, hence the
                // escaped quotes. For "reception" the result is
                // {"classname":"LPFocusConstantBuilding","content":"{\"buildingType\":\"reception\"}"}.
                var param = "{\"classname\":\"LPFocusConstantBuilding\",\"content\":\"{\\\"buildingType\\\":\\\""+building+"\\\"}\"}";
                SetGotoParam(param);    
            }
        }
    }

    /// <summary>
    /// Sends 31 notifications with the same message and no ID, so type settings and caps never
    /// block them. The first fires after 2 units of Utils.ONE_DAY_SECONDS.
    /// </summary>
    public void SendReturnBackNotification()
    {
        int extraCount = 30;
        int firstTime = 2 * Utils.ONE_DAY_SECONDS;
        string title = ScriptLocalization.Get("notification_call_back", true);

        NotificationData data = new NotificationData();
        data.Message = title;
        data.RemainTime = firstTime;
        Send(data);

        int step = Utils.ONE_DAY_SECONDS;
        for (int i = 0; i < extraCount; i++)
        {
            data = new NotificationData();
            data.Message = title;
            // The later ones fire at multiples of 5: i = 0 gives 5 units, i = 1 gives 10, and i =
            // 29 gives 150.
            data.RemainTime = step * (i + 1) * 5;
            Send(data);
        }
    }

    /// <summary>
    /// Sends one build_finish notification for each construction job, named after the building
    /// being built. Jobs whose data lacks a parseable building_id, or whose building is not found,
    /// are skipped. The upfront CheckIDCanSend only avoids the work; Send checks the id again
    /// through CanSend.
    /// </summary>
    void CreateBuildFinish()
    {
        if (CheckIDCanSend("build_finish"))
        {
            Dictionary<long, JobHandle> dataDic = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_BUILDING_CONSTRUCTION);
            if (dataDic != null)
            {
                using (var iter = dataDic.Values.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        JobHandle job = iter.Current;
                        if (job !=  null)
                        {
                            var jobData = job.Data as Hashtable;
                            if (jobData == null) {
                                continue;
                            }

                            var buildingId = string.Empty;

                            if (jobData.ContainsKey("building_id") && jobData["building_id"] != null) {
                                buildingId = jobData["building_id"].ToString();
                            }

                            if (string.IsNullOrEmpty(buildingId)) {
                                continue;
                            }

                            long id = 0;

                            if (!long.TryParse(buildingId, out id)) {
                                continue;
                            }

                            CityManager.BuildingItem building = CityManager.inst.GetBuildingFromID(id);

                            if (building == null) {
                                continue;
                            }

                            BuildingInfo info = ConfigManager.inst.DB_Building.GetData(building.mType, building.mLevel);

                            if (building != null)
                            {
                                string name = ScriptLocalization.Get(info.Building_LOC_ID, false);
                                // The localized building name fills placeholder "1" of the
                                // build_finish message.
                                NotificationData data = NotificationFactory.Instance.CreateData("build_finish", job.LeftTime(), name);
                                // The tap payload focuses this specific building by id and type.
                                data.Data = GetNotificationExtraData(data.ID, "LPFocusSpecificBuilding", "id", id.ToString(), "buildingType", building.mType );
                                Send(data);
                            }
                            
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Remaining time is the chest update time minus the server time. If that moment has already
    /// passed, the value is 0 or negative, and CanSend drops the notification.
    /// </summary>
    void CreateTimeChest()
    {
        if (CheckIDCanSend("timer_chest"))
        {
            NotificationData data = NotificationFactory.Instance.CreateData("timer_chest", ((int)(DBManager.inst.DB_Local_TimerChest.chestUpdateTime - NetServerTime.inst.ServerTimestamp)));
            data.Data = GetNotificationExtraData(data.ID, "LPFocusConstantBuilding", "buildingType", "timer_chest");
            Send(data);
        }
    }

    /// <summary>
    /// Uses the peace-shield job's remaining time and attaches no tap payload.
    /// </summary>
    void CreateProtectedTime()
    {
        if (CheckIDCanSend("protection_time_up"))
        {
            JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_PEACE_SHIELD);
            if (job != null)
            {
                NotificationData data = NotificationFactory.Instance.CreateData("protection_time_up", job.LeftTime());
                Send(data);
            }
        }
    }

    /// <summary>
    /// Runs only while a research is in progress. The payload needs the university building; if
    /// none is found, an error is logged and nothing is sent.
    /// </summary>
    void CreateResearchFinish()
    {
        if (CheckIDCanSend("research_finish") && ResearchManager.inst.CurrentResearch!=null && ResearchManager.inst.CurrentResearch.IsInProgress)
        {
            long jobId = ResearchManager.inst.GetJobId(ResearchManager.inst.CurrentResearch);
            JobHandle job = JobManager.Instance.GetJob(jobId);

            if (job != null)
            {
                NotificationData data = NotificationFactory.Instance.CreateData("research_finish", job.LeftTime(), ResearchManager.inst.CurrentResearch.Name);
                CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType("university");
                if (building == null)
                {
                    D.error("Can not find build from type =university");
                    return;
                }
                data.Data = GetNotificationExtraData(data.ID,"LPFocusSpecificBuilding", "buildingType", "university","id",building.mID.ToString());

                Send(data);
            }
        }
    }

    /// <summary>
    /// Reads the hero forge job's item_property_id to name the equipment, and returns silently when
    /// that key is absent or null.
    /// </summary>
    void CreateForgeFinish()
    {
        if (CheckIDCanSend("equip_produced"))
        {
            JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_FORGE);
            if (job != null)
            {
                Hashtable dataTable = job.Data as Hashtable;
                if (dataTable == null || !dataTable.ContainsKey("item_property_id") || dataTable["item_property_id"] == null) {
                    return;
                }
                long equipId = Utils.TryParseLong(dataTable, "item_property_id");
                ConfigEquipmentMainInfo info = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(equipId);
                NotificationData data = NotificationFactory.Instance.CreateData("equip_produced", job.LeftTime(), info.LocName);
                CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType("forge");
                if (building == null)
                {
                    D.error("Can not find build from type =forge");
                    return;
                }
                // The payload focuses the forge building. If no forge exists, an error is logged
                // and nothing is sent.
                data.Data = GetNotificationExtraData(data.ID,"LPFocusSpecificBuilding", "id", building.mID.ToString(),"buildingType","forge");
                Send(data);
            }
        }
    }

    /// <summary>
    /// Guarded by notificationsLoaded so repeated Start calls do not schedule duplicates; Clear resets it.
    /// </summary>
    private void LoadNotifications()
    {
        if (notificationsLoaded)
            return;
        notificationsLoaded = true;
        //build finish
        CreateBuildFinish();
        CreateTimeChest();
        CreateProtectedTime();
        CheckResFull();
        CreateResearchFinish();
        CreateForgeFinish();
        CreateTroopNotification();
        CreateDragonNotification();
        CreatePitNotifycation();
        CreateDragonKnightNotification();
    }

    /// <summary>
    /// Same flow as CreateBuildFinish, except that it also skips levels with no BuildingInfo and
    /// passes true to ScriptLocalization.Get.
    /// </summary>
    void CreateBuildFinishNotification()
    {
        if (CheckIDCanSend("build_finish"))
        {
            Dictionary<long, JobHandle> dataDic = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_BUILDING_CONSTRUCTION);
            if (dataDic != null)
            {
                using (var iter = dataDic.Values.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        JobHandle job = iter.Current;
                        if (job != null)
                        {
                            var jobData = job.Data as Hashtable;
                            if (jobData == null) {
                                continue;
                            }

                            var buildingId = string.Empty;

                            if (jobData.ContainsKey("building_id") && jobData["building_id"] != null) {
                                buildingId = jobData["building_id"].ToString();
                            }

                            if (string.IsNullOrEmpty(buildingId)) {
                                continue;
                            }

                            long id = 0;

                            if (!long.TryParse(buildingId, out id)) {
                                continue;
                            }

                            CityManager.BuildingItem building = CityManager.inst.GetBuildingFromID(id);
                            if (building != null)
                            {
                                BuildingInfo info = ConfigManager.inst.DB_Building.GetData(building.mType, building.mLevel);
                                if (info != null)
                                {
                                    string name = ScriptLocalization.Get(info.Building_LOC_ID, true);
                                    NotificationData data = NotificationFactory.Instance.CreateData("build_finish", job.LeftTime(), name);
                                    data.Data = GetNotificationExtraData(data.ID, "LPFocusSpecificBuilding", "id", id.ToString(), "buildingType", building.mType);
                                    Send(data);
                                }
                                
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same timer-chest notification and payload as CreateTimeChest.
    /// </summary>
    void CreateTimeChestNotification()
    {
        if (CheckIDCanSend("timer_chest"))
        {
            NotificationData data = NotificationFactory.Instance.CreateData("timer_chest", ((int)(DBManager.inst.DB_Local_TimerChest.chestUpdateTime - NetServerTime.inst.ServerTimestamp)));
            data.Data = GetNotificationExtraData(data.ID, "LPFocusConstantBuilding", "buildingType", "timer_chest");
            Send(data);
        }
    }

    /// <summary>
    /// Same peace-shield notification as CreateProtectedTime.
    /// </summary>
    void CreateProtectJobNotification()
    {
        if (CheckIDCanSend("protection_time_up"))
        {
            JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_PEACE_SHIELD);
            if (job != null)
            {
                NotificationData data = NotificationFactory.Instance.CreateData("protection_time_up", job.LeftTime());
                Send(data);
            }
        }
    }

    /// <summary>
    /// Same research notification and university payload as CreateResearchFinish.
    /// </summary>
    void CreateResearchNotification()
    {
        if (CheckIDCanSend("research_finish")  && ResearchManager.inst.CurrentResearch != null && ResearchManager.inst.CurrentResearch.IsInProgress)
        {
            long jobId = ResearchManager.inst.GetJobId(ResearchManager.inst.CurrentResearch);
            JobHandle job = JobManager.Instance.GetJob(jobId);

            if (job != null)
            {
                NotificationData data = NotificationFactory.Instance.CreateData("research_finish", job.LeftTime(), ResearchManager.inst.CurrentResearch.Name);
                CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType("university");
                if (building == null)
                {
                    D.error("Can not find build from type =university");
                    return;
                }
                data.Data = GetNotificationExtraData(data.ID, "LPFocusSpecificBuilding", "buildingType", "university", "id", building.mID.ToString());
                
                Send(data);
            }
        }
    }

    /// <summary>
    /// Uses the dragon-knight forge job and the DragonKnight equipment table, with no tap payload.
    /// item_property_id is read and parsed without the presence checks CreateForgeFinish makes.
    /// </summary>
    void CreateForgeNotification()
    {
        if (CheckIDCanSend("equip_produced"))
        {
            JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_DK_FORGE);
            if (job != null)
            {
                int equipId = int.Parse((job.Data as Hashtable)["item_property_id"].ToString());
                ConfigEquipmentMainInfo info = ConfigManager.inst.GetEquipmentMain(BagType.DragonKnight).GetData(equipId);
                NotificationData data = NotificationFactory.Instance.CreateData("equip_produced", job.LeftTime(), info.LocName);
                Send(data);
            }
        }
    }

    /// <summary>
    /// Sends a single notification for the farm that will fill soonest. For example, farms with
    /// 1200 s and 800 s left give one notification at 800 s for the second farm. No farms means
    /// nothing is sent. Initialize caps this id at one send per session.
    /// </summary>
    void CheckResFull() {
        if (CheckIDCanSend("resource_building_full"))
        {
            List<CityManager.BuildingItem> list = CityManager.inst.GetBuildingsByType("farm");
            CityManager.BuildingItem farmBulid = null;
            float min = float.MaxValue;
            for (int i = 0; i < list.Count; i++)
            {
                ResouceGenSpeedData d = new ResouceGenSpeedData();
                d.SetData(list[i]);
                float lefttime = d.GetFullLeftTime();
                if(lefttime < min)
                {
                    farmBulid = list[i];
                    min = lefttime;
                } 
            }
            if (farmBulid != null)
            {
                NotificationData data = NotificationFactory.Instance.CreateData("resource_building_full", (int)min);
                data.Data = GetNotificationExtraData(data.ID, "LPFocusSpecificBuilding", "id", farmBulid.mID.ToString(), "buildingType", "farm");
                Send(data);
            }
        }
    }

    /// <summary>
    /// Builds the payload JSON by hand, e.g.
    /// {"notification_id":"build_finish","data":{"classname":"LPFocusSpecificBuilding","id":"42","buildingType":"farm"}}.
    /// extraData is read as alternating key and value.
    /// </summary>
    string GetNotificationExtraData(string id,string className,params string[] extraData)
    {
        string data = "{\"notification_id\":";
        data += "\"" + id + "\",\"data\":{";
        // If there are no pairs, or the first key is empty, the result is
        // {"notification_id":"<id>","data":{}} with no classname.
        if (extraData.Length > 0 && !string.IsNullOrEmpty(extraData[0]))
        {
            int count = 0;
            data += "\"classname\":";
            data += "\"" + className + "\",";

            for (int i = 0; i < extraData.Length; i += 2)
            {
                // An empty key ends the pairs, so later entries are ignored.
                if (string.IsNullOrEmpty(extraData[i]))
                {
                    break;
                }
                data += "\"" + extraData[i] + "\":";
                data += "\"" + extraData[i + 1] + "\"";
                count += 2;
                // count tracks how many entries have been written. For 4 entries a comma follows
                // the first pair (2 < 4) but not the second (4 < 4 is false).
                if (count < extraData.Length)
                {
                    data += ",";
                }
            }
        }
        data += "}}";
        
        return data;
    }

    /// <summary>
    /// 生产兵种
    /// </summary>
    void CreateTroopNotification()
    {
        // Two passes over the same training jobs: this one sends train_finish for every unit that
        // is not a trap, and the second sends train_trap_finish for traps. Each pass is gated by
        // its own id. If a unit's source building is missing, return leaves the whole method, so
        // the remaining jobs and the trap pass are not processed.
        if (CheckIDCanSend("train_finish"))
        {
            Dictionary<long, JobHandle> dataDic = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_TRAIN_TROOP);
            if (dataDic != null)
            {
                using (var iter = dataDic.Values.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        JobHandle job = iter.Current;
                        if (job != null)
                        {
                            var jData = job.Data as Hashtable;

                            if (jData == null) {
                                continue;
                            }

                            var troopClass =  string.Empty;

                            if (jData.ContainsKey("troop_class")) {
                                troopClass = jData["troop_class"].ToString();
                            }

                            if (string.IsNullOrEmpty(troopClass)) {
                                continue;
                            }

                            Unit_StatisticsInfo unit = ConfigManager.inst.DB_Unit_Statistics.GetData(troopClass);
                            if (unit != null && unit.Type != "trap")
                            {
                                // The localization key is the unit ID followed by "_name"; the
                                // result fills placeholder "1".
                                string name = ScriptLocalization.Get(string.Format("{0}{1}", unit.ID, "_name"), false);
                                NotificationData data = NotificationFactory.Instance.CreateData("train_finish", job.LeftTime(), name);
                                CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType(unit.FromBuildingType);
                                if (building == null)
                                {
                                    D.error("Can not find build from type =" + unit.FromBuildingType);
                                    return;
                                }
                                data.Data = GetNotificationExtraData(data.ID, "LPFocusSpecificBuilding", "id", building.mID.ToString(), "buildingType", unit.FromBuildingType);
                                Send(data);
                            }
                        }
                    }
                }
            }
        }
        // The trap pass repeats the lookup, keeping only units whose Type is "trap".
        if (CheckIDCanSend("train_trap_finish"))
        {
            Dictionary<long, JobHandle> dataDic = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_TRAIN_TROOP);
            if (dataDic != null)
            {
                using (var iter = dataDic.Values.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        JobHandle job = iter.Current;
                        if (job != null)
                        {
                            var jData = job.Data as Hashtable;

                            if (jData == null) {
                                continue;
                            }

                            var troopClass = string.Empty;

                            if (jData.ContainsKey("troop_class")) {
                                troopClass = jData["troop_class"].ToString();
                            }

                            if (string.IsNullOrEmpty(troopClass)) {
                                continue;
                            }

                            Unit_StatisticsInfo unit = ConfigManager.inst.DB_Unit_Statistics.GetData(troopClass);
                            if (unit != null && unit.Type == "trap")
                            {
                                string name = ScriptLocalization.Get(string.Format("{0}{1}", unit.ID, "_name"), false);
                                NotificationData data = NotificationFactory.Instance.CreateData("train_trap_finish", job.LeftTime(), name);
                                CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType(unit.FromBuildingType);
                                if (building == null)
                                {
                                    D.error("Can not find build from type =" + unit.FromBuildingType);
                                    return;
                                }
                                data.Data = GetNotificationExtraData(data.ID, "LPFocusSpecificBuilding", "id", building.mID.ToString(), "buildingType", unit.FromBuildingType);
                                Send(data);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A goto can run only when one is pending, the engine is ready, and no dialog or popup is
    /// open.
    /// </summary>
    bool CanGoto {
        get {
            if (string.IsNullOrEmpty(_gotoParam)) {
                return false;
            }

            if (! GameEngine.IsReady()) {
                return false;
            }

            return UIManager.inst.IsDialogClear && UIManager.inst.IsPopupClear;
        }
    }

    /// <summary>
    /// Dispatches now if possible. If the engine is ready but windows are open, it waits for
    /// OnWindowClear; before the engine is ready, needToGoto makes the next Initialize subscribe.
    /// </summary>
    public void SetGotoParam(string content) {
        _gotoParam = content;
        if (CanGoto) {
            GotoFromNotificationData();
        } else {
            if (GameEngine.IsReady()) {
                UIManager.inst.OnWindowClear += OnWindowClear;
            } else {
                needToGoto = true;
            }
        }
    }

    /// <summary>
    /// Takes a payload shaped like GetNotificationExtraData output and rebuilds it as a goto string
    /// for LinkerHub. A goto is built only when data holds a buildingType.
    /// </summary>
    public void OnReviceNotificationData(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        Hashtable table = null;
        try {
            table = Utils.Json2Object(data, true) as Hashtable;
        } catch (Exception) {
            D.error("ReviceNotificationData is Illegal Json , data is " + data);
        }

        if (table == null) {
            return;
        }

        if (table.ContainsKey("data") && table["data"] != null)
        {
            Hashtable dataTable = table["data"] as Hashtable;
            if (dataTable.ContainsKey("buildingType") && dataTable["buildingType"] != null) {
                Dictionary<string, string> gotoParam = new Dictionary<string, string>();
                // The goto mirrors the ReviceGCM shape: classname as is, with buildingType and an
                // optional id re-serialized as a JSON string in "content".
                gotoParam.Add("classname", dataTable["classname"].ToString());

                Hashtable gotoContent = new Hashtable();
                gotoContent.Add("buildingType", dataTable["buildingType"].ToString());

                if (dataTable.ContainsKey("id") && dataTable["id"] != null) {
                    gotoContent.Add("id", dataTable["id"].ToString());
                }

                gotoParam.Add("content", Utils.Object2Json(gotoContent));
                string param = Utils.Object2Json(gotoParam);
                _gotoParam = param;
            }

            // The same dispatch-or-defer rule as SetGotoParam.
            if (CanGoto) {
                GotoFromNotificationData();
            } else {
                if (GameEngine.IsReady()) {
                    UIManager.inst.OnWindowClear += OnWindowClear;
                } else {
                    needToGoto = true;
                }
            }
        }
    }

    /// <summary>
    /// The ActivityManager pit data is tried first. The explore payload is used only if that
    /// schedules nothing.
    /// </summary>
    public void CreatePitNotifycation() {
        //黑渊活动预约提醒出征
        PitActivityData pitActivityData = ActivityManager.Intance.pitData;
        if (!CreatePitNotifycation(pitActivityData)) {
            //黑渊探险活动预约提醒出征
            pitActivityData = PitExplorePayload.Instance.ActivityData;
            CreatePitNotifycation(pitActivityData);
        }
    }

    /// <summary>
    /// Schedules abyss_start 300 seconds before the signed-up start. For example, with StartTime
    /// 10000 and server time 9000 the delay is 10000 - 9000 - 300 = 700. A delay of 0 or less sends
    /// nothing and returns false, which lets the caller try the other source.
    /// </summary>
    private bool CreatePitNotifycation(PitActivityData pitActivityData) {
        if (pitActivityData != null && pitActivityData.CurSignupData != null) {
            //** 活动开始等待时间，推送提前300秒的任务
            int leadTime = 300;
            long aheadTime = pitActivityData.CurSignupData.StartTime - NetServerTime.inst.ServerTimestamp - leadTime;

            if (aheadTime > 0) {
                NotificationData data = NotificationFactory.Instance.CreateData("abyss_start", aheadTime);                
                Send(data);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Schedules the cooldown end of the player's dragon-knight dungeon job, using a directly
    /// localized message instead of notification config.
    /// </summary>
    public void CreateDragonKnightNotification() {
        if (!CheckIDCanSend("dragon_knight_dungeon_cooldown_complete")) {
            return;
        }
        
        //dragon knight dungeon cooldown complete
        JobHandle job = JobManager.Instance.GetJobWithUidAndType(PlayerData.inst.uid, JobEvent.JOB_DRAGON_KNIGHT_DUNGEON_END);
        if (job != null && job.LeftTime() > 0 && job != null) {
            NotificationData data = new NotificationData();
            data.RemainTime = (int)job.LeftTime();
            data.Message = ScriptLocalization.Get("toast_dragon_knight_dungeon_cooldown_complete", false);
            data.Data = null;
            Send(data);
        }
    }

    /// <summary>
    /// Runs only while the player has no dragon data yet. It uses the dragon_lair's training job,
    /// and only while that job is unfinished.
    /// </summary>
    public void CreateDragonNotification()
    {
        if (PlayerData.inst.dragonData != null)
        {
            return;
        }
        CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType("dragon_lair");
        long jobId = building != null ? building.mTrainingJobID : 0;
        if (jobId > 0)
        {
            JobHandle job = JobManager.Instance.GetUnfinishedJob(jobId);
            if (job != null)
            {
                long fintime = job.LeftTime();
                string message = ScriptLocalization.Get("notification_dragon_finish", false);
                NotificationData data = new NotificationData();
                data.RemainTime = (int)fintime;
                data.Message = message;

                CityManager.BuildingItem dragonLairBuild = CityManager.inst.GetBuildingFromType("dragon_lair");
                if (dragonLairBuild == null)
                {
                    D.error("Can not find build from type =dragon_lair");
                    return;
                }
                // "dragon_ready" is used only inside the payload. This data's own ID is never set
                // here, so the cap lookup in CanSend uses whatever ID the new NotificationData
                // holds.
                data.Data = GetNotificationExtraData("dragon_ready","LPFocusSpecificBuilding", "id", dragonLairBuild.mID.ToString(), "buildingType", "dragon_lair");

                Send(data);
            }
        }
    }

    /// <summary>
    /// Cancels bridge alarms for the stored request code and through the no-argument call, then
    /// resets the code. With no bridge only the local state resets. Emptying the caches, caps and
    /// counts and resetting notificationsLoaded lets the next Start schedule everything again.
    /// </summary>
    private void Clear()
    {
        if (nativeObj != null) {
            nativeObj.Call("clearAllNotificationAlarm", ANDRIOD_REQUEST_CODE);
            nativeObj.Call("clearAllNotificationAlarm");
            ANDRIOD_REQUEST_CODE = 0;
        }
        localCaches.Clear();
        sendCount.Clear();
        sendTime.Clear();
        notificationsLoaded = false;
    }
    #endregion
}
