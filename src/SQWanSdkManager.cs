/*
 * Wraps the Android SDK facade class behind one eagerly created instance. Each Call method logs
 * and invokes a static Java method, and results come back as messages to the SQWanHelper
 * GameObject that the constructor creates. The instance also holds account state filled by those
 * callbacks (token, gid, pid, refer), plus values other game code sets, such as role creation time
 * and URLs. The order is: register context and init with the callback object name; after native
 * init succeeds, SQWanHelper registers listeners and requests the app config; then login. The
 * role-info calls read player and config data, so those must be loaded first.
 */
using UnityEngine;
using I2.Loc;
using DB;

public class SQWanSdkManager
{
    /// <summary>
    /// Name of the callback GameObject. It is passed to native in registerContext and init37sdk,
    /// and SQWanIapAndroid finds the helper by the same literal name, so all three must match.
    /// </summary>
    private const string CallbackTargetGO = "SQWanHelper";
    /// <summary>
    /// Retry count at which CallLoginRetry stops re-logging and shows the restart dialog.
    /// </summary>
    private const int MaxRetry = 5;
    private AndroidJavaClass unityPlayerClass;
    private AndroidJavaObject unityActivity;

    private AndroidJavaClass sqwFacade;

    private SQWanHelper _monoHelper;

    /// <summary>
    /// Runs during type initialization, through the static field below. The first touch of Instance
    /// therefore needs an Android player with a current activity and, because it creates a
    /// GameObject, the Unity main thread. The helper object survives scene loads, so native
    /// callbacks still have a receiver after restarts.
    /// </summary>
    private SQWanSdkManager()
    {
        unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

        sqwFacade = new AndroidJavaClass("com.ixnelix.kingofavalon.SQWanFacade");

        GameObject go = new GameObject(CallbackTargetGO);
        GameObject.DontDestroyOnLoad(go);
        _monoHelper = go.AddComponent<SQWanHelper>();

        IsLogout = false;
        IsLoggedInGame = false;
    }
    /// <summary>
    /// Passed to CallLoginRetry, where it appears only in the error report text.
    /// </summary>
    public enum LoginRetry {
        Unknow,
        EmptyToken,
        LoginFail,
    }
    private static readonly SQWanSdkManager _instance = new SQWanSdkManager();

    public string Token { get; set; }

    public string GID { get; set; }

    public string PID { get; set; }

    public string Refer { get; set; }

    public string Cn37Uid { get; set; }

    public bool IsLogout { get; set; }

    public bool IsLoggedInGame { get; set; }

    public int AdultStatus { get; set; }

    public bool Inited { get; set; }

    public bool IsNewUser { get; set; }

    public int RoleCreateTime { get; set; }

    public string Help37Url { get; set; }

    public string Service37Url { get; set; }

    public string UpdateUrl { get; set; }

    /// <summary>
    /// Clears only the account fields. Inited, IsLogout, IsLoggedInGame, AdultStatus,
    /// RoleCreateTime and the URLs keep their values.
    /// </summary>
    public void Reset()
    {
        Clear37AccountCache();
    }

    /// <summary>
    /// The push alias is the stored Cn37Uid, so UnregisterPush has to run before
    /// Clear37AccountCache empties it.
    /// </summary>
    public void RegisterPush()
    {
        ThirdPartyPushManager.Instance.SetAlias(Cn37Uid);
    }

    public void UnregisterPush()
    {
        ThirdPartyPushManager.Instance.UnsetAlias(Cn37Uid);
    }

    private void Clear37AccountCache()
    {
        Token = string.Empty;
        Cn37Uid = string.Empty;
        GID = string.Empty;
        PID = string.Empty;
        Refer = string.Empty;
        IsNewUser = false;
    }

    /// <summary>
    /// True only when the login token and all three app-config values are present. The token comes
    /// from login callbacks and the rest from OnGetAppConfig, so either side can arrive first.
    /// </summary>
    public bool Cn37AccountReady()
    {
        return !string.IsNullOrEmpty(Token)
        && !string.IsNullOrEmpty(GID)
        && !string.IsNullOrEmpty(PID)
        && !string.IsNullOrEmpty(Refer);
    }

    public static SQWanSdkManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void RegisterListeners()
    {
        CallSetSwitchAccountListener();
        CallSetBackToGameLoginListener();
    }

    /// <summary>
    /// Marks logout, asks the server to drop topic subscriptions, removes the push alias and
    /// schedules a deep restart. The account cache itself is not cleared here.
    /// </summary>
    public void Logout()
    {
        IsLogout = true;
        RequestManager.inst.SendRequest("player:unSubTopics", null, null, true);
        UnregisterPush();
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }

    public void ShowFAQs()
    {
        Application.OpenURL(SQWanSdkManager.Instance.Service37Url);
    }

    //login success callback handler

    public void SetLoginSuccessHandler(System.Action onSuccess)
    {
        // Replaces any earlier handler. SQWanHelper invokes it after storing a non-empty token
        // from a login or account-change result.
        _monoHelper.LoginSuccessHandler = onSuccess;
    }

    //login fail handler

    public void SetLoginFailureHandler(System.Action onFailure)
    {
        // SQWanHelper invokes this on a login or account-change failure and resets the retry count
        // at the same time.
        _monoHelper.LoginFailureHandler = onFailure;
    }

    //register context
    public void CallRegisterContext()
    {
        Log("CallRegisterContext");

        // The activity and the callback object name are what let native post results back to
        // SQWanHelper by method name.
        sqwFacade.CallStatic("registerContext", unityActivity, CallbackTargetGO);
    }

    //init sdk, all listener would be register in this method
    public void CallInit()
    {
        Log("CallInit");

        sqwFacade.CallStatic("init37sdk", unityActivity, CallbackTargetGO);
    }

    //when you switch account from 37wan sdk, we should also set it again
    public void CallSetSwitchAccountListener()
    {
        Log("SetSwitchAccountListener");

        sqwFacade.CallStatic("setSwitchAccountListener");
    }

    //when you switch to 37wan sdk website and back, we should also set it again
    public void CallSetBackToGameLoginListener()
    {
        Log("SetBackToGameLoginListener");

        sqwFacade.CallStatic("setBackToGameLoginListener");
    }

    /// <summary>
    /// first to login 37wan sdk
    /// </summary>
    public void CallLogin()
    {
        Log("Login");

        sqwFacade.CallStatic("login");
    }

    /// <summary>
    /// retryTime is the count kept in SQWanHelper. Below MaxRetry, the facade login is simply
    /// called again. At 5 or more, a localized network-error dialog offers restart or quit.
    /// Example: count 4 re-logs, count 5 shows the dialog.
    /// </summary>
    public void CallLoginRetry(int retryTime, LoginRetry reason)
    {
        if(retryTime >= MaxRetry)
        {
			retryTime = 0;
			string title = ScriptLocalization.Get("network_error_title", true);
			string desc = ScriptLocalization.Get("network_error_login_fail_description", true);
            // The error report is skipped when NetWorkDetector already reports being ready to
            // restart.
            if(!NetWorkDetector.Instance.IsReadyRestart())
            {
                NetWorkDetector.Instance.Send37LoginError2RUM(string.Format("[{0}]CallLoginRetry Reason {1}, retry times {2}",nameof(SQWanSdkManager),reason,retryTime));
            }
            NetWorkDetector.Instance.RestartOrQuitGame(desc, title, null);
            return;
        }
        sqwFacade.CallStatic("login");
    }

    /// <summary>
    /// switch account in the game scene
    /// </summary>
    public void CallChangeAccount()
    {
        Log("ChangeAccount");

        sqwFacade.CallStatic("changeAccount");
    }

    /// <summary>
    /// call fo sqw pay method
    /// </summary>
    public void CallPay(string doid, string dpt, string dcn, string dsid, string dsname, string dext, string drid, string drname, long drlevel, int dmoney, int dradio)
    {
        string logFormat = "Pay doid:{0}, dpt:{1}, dcn:{2}, dsid:{3}, dsname:{4}, dext:{5}, drid:{6}, drname:{7}, drlevel:{8}, dmoney:{9}, dradio:{10}";
        Log(string.Format(logFormat, doid, dpt, dcn, dsid, dsname, dext, drid, drname, drlevel, dmoney, dradio));
        // drlevel is narrowed to int so the Java call receives an int. Arguments are matched by
        // position, so their order has to follow the Java pay method.
        sqwFacade.CallStatic("pay", doid, dpt, dcn, dsid, dsname, dext, drid, drname, (int)drlevel, dmoney, dradio);
    }

    /// <summary>
    /// it need to be called after alliance info inited
    /// first time create role, the data may be change when role upgraded
    /// </summary>
    public void CallCreateRoleInfo()
    {
        Log("CallCreateRoleInfo");

        string serverId = PlayerData.inst.userData.world_id.ToString();
        string serverName = string.Format("王国: {0}", PlayerData.inst.userData.world_id);

        string roleId = PlayerData.inst.uid.ToString();
        string roleName = PlayerData.inst.userData.userName;

        // The ?. operator yields null when no hero record exists, so the level falls back to 0.
        string roleLevel = (DBManager.inst.DB_hero.Get(PlayerData.inst.uid)?.level ?? 0).ToString();
        string gold = PlayerData.inst.userData.currency.gold.ToString();
        string allianceName = PlayerData.inst.allianceData != null ? PlayerData.inst.allianceData.allianceName : string.Empty;
        // The VIP level comes from the config row found for the player's VIP points, cast to int.
        VIP_Level_Info vipInfo = ConfigManager.inst.DB_VIP_Level.VIPInfoForPoints((int)PlayerData.inst.userData.vipPoint);
        string vipLevel = vipInfo.Level.ToString();
        string roleCTime = RoleCreateTime.ToString();
        // Create and submit send "-1" as the level-change time; only CallUpgradeRoleInfo sends the
        // server timestamp.
        string roleLevelMTime = "-1";

        string logText = "CreateRoleInfo detail, serverId:{0}, serverName:{1}, roleId:{2}, roleName:{3}, roleLevel:{4}, gold:{5}, allianceName:{6}, vipLevel:{7}, roleCTime:{8}, roleLevelMTime:{9}";
        Log(string.Format(logText, serverId, serverName, roleId, roleName, roleLevel, gold, allianceName, vipLevel, roleCTime, roleLevelMTime));
        sqwFacade.CallStatic("createRoleInfo", serverId, serverName, roleId, roleName, roleLevel, gold, allianceName, vipLevel, roleCTime, roleLevelMTime);
    }

    /// <summary>
    /// when role upgrade or alliance changed, we should call this method
    /// </summary>
    public void CallSubmitRoleInfo()
    {
        Log("CallSubmitRoleInfo");

        string serverId = PlayerData.inst.userData.world_id.ToString();
        string serverName = string.Format("王国: {0}", PlayerData.inst.userData.world_id);

        string roleId = PlayerData.inst.uid.ToString();
        string roleName = PlayerData.inst.userData.userName;

        // Same fallback to 0 as in CallCreateRoleInfo, written as a double lookup instead of ?.
        // and ??.
        string roleLevel = (DBManager.inst.DB_hero.Get(PlayerData.inst.uid) == null ? 0 : DBManager.inst.DB_hero.Get(PlayerData.inst.uid).level).ToString();
        string gold = PlayerData.inst.userData.currency.gold.ToString();
        string allianceName = PlayerData.inst.allianceData != null ? PlayerData.inst.allianceData.allianceName : string.Empty;
        VIP_Level_Info vipInfo = ConfigManager.inst.DB_VIP_Level.VIPInfoForPoints((int)PlayerData.inst.userData.vipPoint);
        string vipLevel = vipInfo.Level.ToString();
        string roleCTime = RoleCreateTime.ToString();
        string roleLevelMTime = "-1";

        string logText = "SubmitRoleInfo detail, serverId:{0}, serverName:{1}, roleId:{2}, roleName:{3}, roleLevel:{4}, gold:{5}, allianceName:{6}, vipLevel:{7}, roleCTime:{8}, roleLevelMTime:{9}";
        Log(string.Format(logText, serverId, serverName, roleId, roleName, roleLevel, gold, allianceName, vipLevel, roleCTime, roleLevelMTime));
        // Sends the same fields as createRoleInfo, under a different facade method.
        sqwFacade.CallStatic("submitRoleInfo", serverId, serverName, roleId, roleName, roleLevel, gold, allianceName, vipLevel, roleCTime, roleLevelMTime);
    }

    /// <summary>
    /// this method is mandatory and must be called ervery time role upgrade
    /// </summary>
    public void CallUpgradeRoleInfo()
    {
        Log("CallUpgradeRoleInfo");

        string serverId = PlayerData.inst.userData.world_id.ToString();
        string serverName = string.Format("王国: {0}", PlayerData.inst.userData.world_id);

        string roleId = PlayerData.inst.uid.ToString();
        string roleName = PlayerData.inst.userData.userName;

        string roleLevel = (DBManager.inst.DB_hero.Get(PlayerData.inst.uid) == null ? 0 : DBManager.inst.DB_hero.Get(PlayerData.inst.uid).level).ToString();
        string gold = PlayerData.inst.userData.currency.gold.ToString();
        string allianceName = PlayerData.inst.allianceData != null ? PlayerData.inst.allianceData.allianceName : string.Empty;
        VIP_Level_Info vipInfo = ConfigManager.inst.DB_VIP_Level.VIPInfoForPoints((int)PlayerData.inst.userData.vipPoint);
        string vipLevel = vipInfo.Level.ToString();
        string roleCTime = RoleCreateTime.ToString();
        // Server time records when the level changed.
        string roleLevelMTime = NetServerTime.inst.ServerTimestamp.ToString();

        string logText = "UpgradeRoleInfo detail, serverId:{0}, serverName:{1}, roleId:{2}, roleName:{3}, roleLevel:{4}, gold:{5}, allianceName:{6}, vipLevel:{7}, roleCTime:{8}, roleLevelMTime:{9}";
        Log(string.Format(logText, serverId, serverName, roleId, roleName, roleLevel, gold, allianceName, vipLevel, roleCTime, roleLevelMTime));
        sqwFacade.CallStatic("upgradeRoleInfo", serverId, serverName, roleId, roleName, roleLevel, gold, allianceName, vipLevel, roleCTime, roleLevelMTime);
    }

    public void CallShowExitDialog()
    {
        Log("ShowExitDialog");
        sqwFacade.CallStatic("showExitDialog");
    }

    public void CallSubmitStatisticInfo(string key, string value)
    {
        Log("SubmitStatisticInfo");
        // Key and value are passed to the facade unchanged.
        sqwFacade.CallStatic("submitStatisticInfo", key, value);
    }

    public void CallGetAppConfig()
    {
        Log("GetAppConfig");

        // The answer arrives in SQWanHelper.OnGetAppConfig, which fills GID, PID and Refer.
        sqwFacade.CallStatic("getAppConfig");
    }

    public void CallShowSQPersonalDialog()
    {
        Log("ShowSQPersonalDialog");
        sqwFacade.CallStatic("showSQPersonalDialog");
    }

    public static void Log(string msg)
    {
        // Prefixes every message with a fixed tag before Debug.Log. SQWanHelper and
        // SQWanIapAndroid log through here too.
        Debug.Log(string.Format("37WanSDK: {0}", msg));
    }
}
