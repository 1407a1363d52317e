/*
 * Runs the login phase of the loading sequence. Prepare calls Login, which builds the parameters
 * for the "call init" request, queues it on the inherited batch, and starts loading basic bundles,
 * city prefabs and UI prefabs without waiting for the reply. OnAllFileFinish parses the reply and
 * passes payload flags to many managers. When the reply counts as a success, it also sets the
 * server time and token, loads the DB and player data, starts caching city buildings and creates
 * the localization sync. UpdateEventHandler runs every tick: it eases the progress bar toward this
 * phase's target and calls Finish once that sync reports Finished. Finish then reads the stored
 * preload table to choose between a policies popup and Preloader.OnInitDataFinish.
 */
using DB;
using Ixnelix;
using I2.Loc;
using JWT;
using QuadaNo;
using Scene;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// 只执行一次，无论runtime中发生大更重连还是小更，都不会执行次State
/// </summary>
public class InitUserDataState : LoadBaseState
{
    /// <summary>
    /// Static, so once set it stays true for the whole process. Login sets it at the start of every
    /// attempt, retries included, and nothing shown here resets it.
    /// </summary>
    public static bool Visited = false;
    public override string Key
    {
        get
        {
            return "InitUserDataState";
        }
    }

    /// <summary>
    /// UpdateEventHandler uses this phase to look up the progress target in SplashDataConfig.
    /// </summary>
    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.LoadUserData;
        }
    }

    /// <summary>
    /// Stays null until a reply passes the success check in OnAllFileFinish. UpdateEventHandler
    /// calls Finish only once this exists and reports Finished, so a failed or pending login keeps
    /// the state open.
    /// </summary>
    private LocalizationSynchro _localizationSynchro;

    /// <summary>
    /// The reply's payload table. It is kept on the instance because Finish reads its "policies"
    /// entry after the localization sync ends.
    /// </summary>
    Hashtable preload;

    public InitUserDataState(int step) : base(step)
    {
    }

    /// <summary>
    /// Sends the login request and starts asset preloading first. It then subscribes to the
    /// per-tick update, which polls progress and completion until Finish or OnDispose removes the
    /// handler.
    /// </summary>
    protected override void Prepare()
    {
        base.Prepare();

        Login();

        Oscillator.Instance.updateEvent += UpdateEventHandler;



    }

    void UpdateEventHandler(double t)
    {
        float currentValue = SplashDataConfig.GetValue(CurrentPhase);

        // Each tick moves the shared value 2% of the remaining gap. For example, 0.5 toward a
        // target of 0.8 becomes 0.506, so the bar approaches the target gradually and never jumps.
        // The value lives on GameEngine.Instance, not on this state.
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, currentValue, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);

        // Finish removes this handler when it gets past its IsDestroy guard, so a finished sync
        // normally triggers it only once.
        if (_localizationSynchro != null && _localizationSynchro.Finished)
        {
            Finish();
        }
    }

    protected override void OnDispose()
    {
        // Checks Oscillator.IsAvailable before touching Oscillator.Instance; Finish uses the same
        // guard.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
    }

    /// <summary>
    /// Builds the init parameters, wraps them as class "call", method "init", and queues them with
    /// ForceEncrypt under the key "call init". OnAllFileFinish looks the result up by that same
    /// key. Bundle loads and the prefab coroutine start right after, in parallel with the request.
    /// </summary>
    void Login()
    {
        // Set before anything else, so a failed attempt still counts as visited.
        Visited = true;
        PerformanceConfiguration.Instance.Initialize();
        //init
        Hashtable paramHash1 = new Hashtable();
        paramHash1.Add("app_version", AppSetting.AppVersion);
        // fpid begins as the account id; the channel branch and the IxnelixID block further down
        // may replace it.
        paramHash1.Add("fpid", AccountManager.Instance.AccountId);//必传字段，不能为空
        paramHash1.Add("push_service", ThirdPartyPushManager.Instance.GetPushService());
        paramHash1.Add("lang", Language.Instance.GetLocalizationLanguage());
        // Only one channel branch runs; the second is checked only when the first define is off.
        if (CustomDefine.IsU8Define())
        {
            // When there is no user data, the uid key is left out entirely rather than sent empty.
            if (U8Warpper.Instance.UserData != null)
            {
                paramHash1.Add("u8_uid", U8Warpper.Instance.UserData.userID);
            }
        }
        else if (CustomDefine.IsHeroDefine())
        {
            // The three channel keys and the fpid override apply only while the user info is
            // valid.
            if (HeroWrapper.Instance.IsUserInfoValid)
            {
                paramHash1.Add("hero_uid", HeroWrapper.Instance.UserInfo.heroUserId);
                paramHash1.Add("hero_token", HeroWrapper.Instance.UserInfo.token);
                paramHash1.Add("sub_channel", HeroWrapper.Instance.GetChannelId().ToString());
                // The hero channel sends "0" as fpid, because an empty value fails server-side
                // parsing. A IxnelixID set further down still overrides it.
                paramHash1["fpid"] = "0";//平台海外，fpid必须传0，不能传""，否则解析会报错，主要在joinQueue的地方
            }
        }
        paramHash1.Add("client_version", NativeManager.inst.AppMajorVersion);
        paramHash1.Add("kingdom_id", AccountManager.Instance.KingdomID);
        paramHash1.Add("cv", NetApi.inst.ConfigFilesVersion);
        // Hashtable.Add throws if the key already exists, while indexer assignment overwrites.
        // That is why keys that may be set twice, such as fpid, are written with the indexer.
        paramHash1["os"] = NativeManager.inst.GetOS();
        paramHash1["os_version"] = Ixnelix.IxnelixSdkUtils.Instance.GetOsVersion();

        // The tracker value is sent only when set; otherwise the key is left out.
        if (!string.IsNullOrEmpty(NetApi.inst.AdjustTracker))
        {
            paramHash1.Add("adjust_tracker", NetApi.inst.AdjustTracker);
        }

        // The channel key is left out when GetSeverChannel returns null or empty.
        string serverChannel = CustomDefine.GetSeverChannel();

        if (!string.IsNullOrEmpty(serverChannel))
        {
            paramHash1.Add("channel", serverChannel);
        }

        string IMEI = string.Empty;

        //REYUN 不是所有渠道都传 所以不能自动开启 开关关闭也不能上传
        if (CustomDefine.IsReYunEnable() && Application.platform == RuntimePlatform.Android)
        {
            IMEI = IxnelixSdkUtils.Instance.GetAndroidIMEI();
            if (!string.IsNullOrEmpty(IMEI))
            {
                paramHash1.Add("imei", IMEI);
            }
        }

        string syslanguage = NativeManager.inst.SysLanguage;

        // Falls back to "en_US" when the native system language is null or empty.
        paramHash1.Add("sys_lang", string.IsNullOrEmpty(syslanguage) ? "en_US" : syslanguage);

        // A known IxnelixID replaces fpid and adds the session key. This runs after the
        // channel-specific fpid and overrides it.
        if (!string.IsNullOrEmpty(AccountManager.Instance.IxnelixID))
        {
            paramHash1["fpid"] = AccountManager.Instance.IxnelixID;
            paramHash1.Add("session_key", AccountManager.Instance.SessionKey);
        }

        // social_id is always sent as an empty string.
        paramHash1["social_id"] = string.Empty;

        // iOS only. Each identifier is added only when non-empty, and the local variable is reused
        // for the second lookup.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string idfa = IxnelixSdkUtils.Instance.GetIDFA();
            if (!string.IsNullOrEmpty(idfa))
            {
                paramHash1["idfa"] = idfa;
            }
            idfa = IxnelixSdkUtils.Instance.GetIDFV();
            if (!string.IsNullOrEmpty(idfa))
            {
                paramHash1["idfv"] = idfa;
            }
        }
        paramHash1["currency_code"] = PaymentManager.Instance.GetCurrencyCode();
        paramHash1["time_zone"] = Ixnelix.IxnelixSdkUtils.Instance.GetCurrentTimeZone();
        paramHash1["device_lang"] = Ixnelix.IxnelixSdkUtils.Instance.GetLanguage();
        
        if (Application.platform == RuntimePlatform.Android)
        {
            string android_id = Ixnelix.IxnelixSdkUtils.Instance.GetAndroidID();
            if (!string.IsNullOrEmpty(android_id))
            {
                paramHash1["android_id"] = android_id;
            }
        }

        // gaid always exists as a key, defaulting to an empty string, and is overwritten on
        // Android only when a value is known.
        paramHash1["gaid"] = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            string gaid = AccountManager.Instance.Gaid;
            if (!string.IsNullOrEmpty(gaid))
            {
                paramHash1["gaid"] = gaid;
            }
        }

        Hashtable postData = new Hashtable();
        postData["class"] = "call";
        postData["method"] = "init";
        postData["params"] = paramHash1;

        // The "call init" name must match the key passed to GetResultInfo in OnAllFileFinish.
        LoaderInfo loaderInfo = GetLoaderInfo("call init", NetApi.inst.BuildApiUrl(string.Empty));

        loaderInfo.PostData = postData;
        loaderInfo.ForceEncrypt = true;
        // Retry calls ResetBatch before Login, so a repeat attempt starts from an empty batch.
        batch.Add(loaderInfo);
		
        LoaderManager.inst.Add(batch, false, false);

        // These bundle loads are not awaited here; they run while the init request is in flight.
        BundleManager.Instance.LoadBasicBundle("static+basic_common");
        BundleManager.Instance.LoadBasicBundle("static+basic_gui2");
        BundleManager.Instance.LoadBasicBundle("static+scene_ui");
        BundleManager.Instance.LoadBasicBundle("static+common_mat");
        BundleManager.Instance.LoadBasicBundle("static+citybase");
        BundleManager.Instance.LoadBasicBundle("static+citybuildings");
        BundleManager.Instance.LoadBasicBundle("static+walls");

        // Runs on CitadelSystem.inst's coroutine runner. On a Retry it starts again, and the null
        // checks on citybggo and CMP skip those two prefabs if an earlier run already assigned
        // them.
        CitadelSystem.inst.StartCoroutine(InitBigPrefab());
    }

    /// <summary>
    /// Issues asynchronous loads and dialog creations separated by 0.01 s waits, which spreads the
    /// requests over several frames. It only starts the loads; results arrive in callbacks, so the
    /// coroutine can end before the prefabs exist.
    /// </summary>
    public IEnumerator InitBigPrefab()
    {
        if (CitadelSystem.inst.citybggo==null)
        {
            // On success, the background is instantiated, its transform is reset and it is kept
            // inactive. The source asset is then unloaded, since only the instance is used from
            // then on.
            AssetManager.Instance.LoadAsync("Prefab/City/CityBG", (UnityEngine.Object bg, bool ret) =>
            {
                if (ret)
                {
                    CitadelSystem.inst.citybggo = GameObject.Instantiate(bg) as GameObject;
                    CitadelSystem.inst.citybggo.transform.localPosition = Vector3.zero;
                    CitadelSystem.inst.citybggo.transform.localScale = Vector3.one;
                    CitadelSystem.inst.citybggo.SetActive(false);
                    // The city camera is turned on only when the background loads successfully.
                    UIManager.inst.cityCamera.gameObject.SetActive(true);
                    AssetManager.Instance.UnLoadAsset("Prefab/City/CityBG");
                }
            });
        }

        yield return new WaitForSeconds(0.01f);

        if (CitadelSystem.inst.CMP==null)
        {
            AssetManager.Instance.LoadAsync("Prefab/City/CityMap", (UnityEngine.Object obj, bool ret) =>
            {
                if (ret)
                {
                    CitadelSystem.inst.CMP = (GameObject.Instantiate(obj) as GameObject).GetComponent<CityMapPrefabs>();
                    CitadelSystem.inst.CMP.name = "CityMap";
                    CitadelSystem.inst.CMP.gameObject.SetActive(false);
                    AssetManager.Instance.UnLoadAsset("Prefab/City/CityMap");
                }
            });
        }

        yield return new WaitForSeconds(0.01f);

        // These callbacks discard the result; only the load requests themselves are issued.
        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/InfantryParadeGround", (UnityEngine.Object obj, bool ret) =>
        { });

        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/Ranged", (UnityEngine.Object obj, bool ret) =>
        { });

        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/Cavalry", (UnityEngine.Object obj, bool ret) =>
        { });

        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/ArtyFar", (UnityEngine.Object obj, bool ret) =>
        { });


        yield return new WaitForSeconds(0.01f);
        // Each dialog is created asynchronously, one per wait step.
        UIManager.inst._CreateDlgUIAsync("QuestDlg");


        yield return new WaitForSeconds(0.01f);
        UIManager.inst._CreateDlgUIAsync("BuildingConstruction");

        yield return new WaitForSeconds(0.01f);
        UIManager.inst._CreateDlgUIAsync("Construction/ConstructionSelectDlg");


        yield return new WaitForSeconds(0.01f);
        UIManager.inst._CreateDlgUIAsync("Barracks/TrainTroopDlg");


        yield return new WaitForSeconds(0.01f);
        // This is the only load in the coroutine that passes an explicit type, typeof(GameObject).
        AssetManager.Instance.LoadAsync("Prefab/UI/Common/CloudScreen", (UnityEngine.Object obj, bool ret) =>
        {
            if (ret) 
            {
                GameObject cloud = GameObject.Instantiate(obj) as GameObject;
                AssetManager.Instance.UnLoadAsset("Prefab/UI/Common/CloudScreen");
                // Assigning transform.parent keeps the world transform, so localScale is reset to
                // one after reparenting under the overlay camera.
                cloud.transform.parent = UIManager.inst.ui2DOverlayCamera.transform;
                cloud.transform.localScale = Vector3.one;
                cloud.SetActive(false);

                // UIManager.inst.Cloud is set only when the load succeeds; on failure it is left
                // as it was.
                UIManager.inst.Cloud = cloud.GetComponent<CloudScreen>();
            }
        },typeof(GameObject));

        yield return new WaitForSeconds(0.01f);
        UIManager.inst.InitTimerHud();

    }

    /// <summary>
    /// Builds a smaller parameter set with an integer fpid and reads sys_lang from IxnelixSdkUtils
    /// instead of NativeManager. Its result is stored under "call init" followed by the fpid, not
    /// the plain key that OnAllFileFinish looks up.
    /// </summary>
    void CallInit(int fpid)
    {
        Hashtable paramHash1 = new Hashtable();
        paramHash1.Add("app_version", AppSetting.AppVersion);
        paramHash1.Add("fpid", fpid);//必传字段，不能为空
        paramHash1.Add("lang", Language.Instance.GetLocalizationLanguage());
        paramHash1.Add("kingdom_id", AccountManager.Instance.KingdomID);
        string syslanguage = IxnelixSdkUtils.Instance.GetLanguage();
        paramHash1.Add("sys_lang", string.IsNullOrEmpty(syslanguage) ? "en_US" : syslanguage);

        if (!string.IsNullOrEmpty(AccountManager.Instance.IxnelixID))
        {
            // As in Login, a known IxnelixID replaces fpid and adds session_key.
            paramHash1["fpid"] = AccountManager.Instance.IxnelixID;
            paramHash1.Add("session_key", AccountManager.Instance.SessionKey);
        }

        Hashtable postData = new Hashtable();
        postData["class"] = "call";
        postData["method"] = "init";
        postData["params"] = paramHash1;
        batch.Add("call init" + fpid, NetApi.inst.BuildApiUrl(string.Empty), postData, false, 3, true);
        LoaderManager.inst.Add(batch, false, false);
    }

    /// <summary>
    /// Passed to RetryTip below. It clears the batch and reruns the whole Login, rebuilding the
    /// parameters and restarting the bundle and prefab loads.
    /// </summary>
    protected override void Retry()
    {
        ResetBatch();
        Login();
    }
    /// <summary>
    /// Reads the "call init" result and gives up silently on missing data or a failed CheckResult.
    /// Otherwise it decodes the reply, applies payload flags, and then either completes the login
    /// or shows a restart or retry prompt.
    /// </summary>
    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        base.OnAllFileFinish(batch);

        LoaderInfo info = batch.GetResultInfo("call init");

        if (info.ResData == null)
        {
            // Nothing more happens for this attempt: _localizationSynchro stays null, so
            // UpdateEventHandler never calls Finish.
            return;
        }

        if (!CheckResult(info))
        {
            return;
        }

        // Rotates the stored timestamps: the previous login_time becomes last_login, and the
        // current server timestamp becomes login_time. On a first run there is no stored value, so
        // last_login becomes 0. This happens before ok is checked.
        int login_time = PlayerPrefsEx.GetInt("login_time", 0);
        PlayerPrefsEx.SetInt("last_login", login_time);
        PlayerPrefsEx.SetInt("login_time", NetServerTime.inst.ServerTimestamp);

        // recommend_package is reset to 0 for every reply that passes CheckResult.
        PlayerPrefsEx.SetInt("recommend_package", 0);

        // Turns the loader result into JSON text, which is then parsed into a Hashtable.
        string json = Encryptor.LoaderDecode(info);

        object objs = Utils.Json2Object(json, true);

        Hashtable ht = objs as Hashtable;
        // Stays empty when "ok" is missing, which fails the "1" test in the success check.
        string ok = string.Empty;
        if (ht.Contains("ok"))
        {
            ok = ht["ok"].ToString();
        }

        // Stays 0 when "time" is missing, which also fails the success check. It is treated as
        // milliseconds further down.
        long serverTime = 0;
        if (ht.ContainsKey("time") && ht["time"] != null)
        {
            serverTime = Utils.TryParseLong(ht, "time");
        }

        Hashtable kingdom = null;
        string token = string.Empty;
        // The payload block runs before the success check, so these flags are applied even to a
        // reply that later counts as a failure.
        if (ht.Contains("payload") && ht["payload"] != null)
        {
            //preLoad
            preload = ht["payload"] as Hashtable;

            if (preload.ContainsKey("is_alipay_open") && preload["is_alipay_open"] != null)
            {
                bool is_alipay_open = false;
                DatabaseTools.UpdateData(preload, "is_alipay_open", ref is_alipay_open);
                IapPaymentModePopup.AlipayEnabled = is_alipay_open;
            }
            if (preload.ContainsKey("is_magic_store_open") && preload["is_magic_store_open"] != null)
            {
                bool is_magic_store_open = false;
                DatabaseTools.UpdateData(preload, "is_magic_store_open", ref is_magic_store_open);
                DungeonAncientStoreDialog.MagicStoreEnabled = is_magic_store_open;
            }

            if (preload.ContainsKey("kingdom") && preload["kingdom"] != null)
            {
                // The kingdom table is loaded into PVPMapData here, and its presence is also one
                // of the success conditions.
                kingdom = preload["kingdom"] as Hashtable;
                PVPMapData.LoadKingdom(kingdom);
            }

            if (preload.ContainsKey("token") && preload["token"] != null)
            {
                token = preload["token"].ToString();
            }
            // After trimming and lowercasing, any value other than "true" locks account
            // replacement; a missing key leaves the lock state unchanged.
            if (preload.ContainsKey("is_open_account_unbind") && preload["is_open_account_unbind"] != null)
            {
                string is_open_account_unbind = preload["is_open_account_unbind"].ToString();
                is_open_account_unbind = is_open_account_unbind.Trim();
                is_open_account_unbind = is_open_account_unbind.ToLower();
                if (is_open_account_unbind != "true")
                {
                    AccountManager.Instance.LockReplaceAccount();
                }
            }

            if (preload.ContainsKey("chat_token") && preload["chat_token"] != null)
            {
                NetApi.inst.RtmToken = preload["chat_token"].ToString();
            }
            // Hashtable's indexer returns null for a missing key, so Decode receives null when
            // "switch" is absent or is not a table.
            SwitchManager.Instance.Decode(preload["switch"] as Hashtable);

            // Reads account slots 1 to 5; for example, i = 0 reads account_name_1 and
            // account_type_1. An account is added only when both name and type are present. Its
            // mtime defaults to 0 when missing or not an integer, and the indexer returns null for
            // a missing mtime key, so no ContainsKey is needed there.
            for (int i = 0; i != 5; ++i)
            {
                var nameKey = "account_name_" + (i + 1);
                var typeKey = "account_type_" + (i + 1);
                var mTimeKey = "account_mtime_" + (i + 1);
                if (preload.ContainsKey(nameKey) && preload[nameKey] != null &&
                    preload.ContainsKey(typeKey) && preload[typeKey] != null)
                {
                    string type = preload[typeKey].ToString();
                    string name = preload[nameKey].ToString();
                    var mTime = 0;
                    if (preload[mTimeKey] != null)
                    {
                        string mtimeStr = preload[mTimeKey].ToString();
                        Int32.TryParse(mtimeStr, out mTime);
                    }
                    AccountManager.Instance.AddAccount(name, type, mTime);
                }
            }

            if (preload.ContainsKey("alliance_treasury_vault_count"))
            {
                int count = 0;
                // The chest count is set only when the value parses as an Int32; otherwise the
                // manager keeps its previous count.
                if (Int32.TryParse(preload["alliance_treasury_vault_count"].ToString(), out count))
                {
                    AllianceTreasuryCountManager.Instance.SetUnopendChestCount(count);
                }
            }

            if (preload.ContainsKey("gm_contact") && preload["gm_contact"] != null)
            {
                string gm_contact = preload["gm_contact"].ToString();
                AccountManager.Instance.SetGMContact(gm_contact);
            }

            // ChatAndMailConstraint reads its settings from the whole payload table, not from a
            // single key.
            ChatAndMailConstraint.Instance.Decode(preload);

            bool msgCheckFilter;
            // Each filter flag and URL below is set only when present (and, for the flags,
            // parseable as a bool); otherwise MsgService keeps its previous value.
            if (preload.ContainsKey("mail_client_filter") && preload["mail_client_filter"] != null &&
                Boolean.TryParse(preload["mail_client_filter"].ToString(), out msgCheckFilter))
            {
                MsgService.Instance.MsgCheckFilter = msgCheckFilter;
            }

            bool msgRTMFilter;
            if (preload.ContainsKey("rtm_filter") && preload["rtm_filter"] != null &&
                Boolean.TryParse(preload["rtm_filter"].ToString(), out msgRTMFilter))
            {
                MsgService.Instance.RTMFilter = msgRTMFilter;
            }

            if (preload.ContainsKey("msg_check_url") && preload["msg_check_url"] != null)
            {
                MsgService.Instance.MsgCheckUrl = preload["msg_check_url"].ToString();
            }

            if (preload.ContainsKey("rtm_check_url") && preload["rtm_check_url"] != null)
            {
                MsgService.Instance.RTMCheckUrl = preload["rtm_check_url"].ToString();
            }

            if (preload.ContainsKey("country") && preload["country"] != null)
            {
                string country = preload["country"].ToString();
                PlayerData.inst.Country = country;
            }
            else
            {
                //debug模式下，需要每次登陆都重置country
                PlayerData.inst.Country = null;
            }

            // After trimming and lowercasing, only "true" enables troop upgrades and any other
            // value disables them; a missing key leaves the previous setting.
            if (preload.ContainsKey("is_open_upgrade_troop") && preload["is_open_upgrade_troop"] != null)
            {
                string is_open_upgrade_troop = preload["is_open_upgrade_troop"].ToString();
                is_open_upgrade_troop = is_open_upgrade_troop.Trim();
                is_open_upgrade_troop = is_open_upgrade_troop.ToLower();
                if (is_open_upgrade_troop == "true")
                {
                    BarracksManager.Instance.IsUpgradeTroopOpen = true;
                }
                else
                {
                    BarracksManager.Instance.IsUpgradeTroopOpen = false;
                }
            }

            // Runs on every payload, even when IxnelixID is empty.
            ThirdPartyPushManager.Instance.SetAlias(AccountManager.Instance.IxnelixID);

            // The key's presence alone opens the wheel. GroupId and EndTime are set only when
            // their entries exist, so missing entries leave the previous values.
            if (preload.ContainsKey("open_tavern_wheel") && preload["open_tavern_wheel"] != null)
            {
                RoulettePayload.Instance.IsOpen = true;

                Hashtable table = preload["open_tavern_wheel"] as Hashtable;

                if (table.ContainsKey("groupId") && table["groupId"] != null)
                {
                    long groupId = Utils.TryParseLong(table, "groupId");

                    RoulettePayload.Instance.GroupId = groupId;
                }

                if (table.ContainsKey("end") && table["end"] != null)
                {
                    long endTime = Utils.TryParseLong(table, "end");
                   
                    RoulettePayload.Instance.EndTime = endTime;
                }
            }
            else
            {
                RoulettePayload.Instance.IsOpen = false;
            }
            // The four string fields are read with "as string" and become null if they are not
            // strings, while "switch" is cast straight to bool. Init takes them in a different
            // order from how they are read.
            if (preload.Contains("ai_help"))
            {
                Hashtable aiHelpHt = preload["ai_help"] as Hashtable;
                if (aiHelpHt != null)
                {
                    var appId = aiHelpHt["app_id"] as string;
                    var appKey = aiHelpHt["app_key"] as string;
                    var domain = aiHelpHt["domain"] as string;
                    var level = aiHelpHt["level"] as string;
                    var busSwitch = (bool)aiHelpHt["switch"];
                    AIhelpService.Instance.Init(appKey, domain, appId, level, busSwitch);
                }
            }
            if (preload.Contains("is_open_config_merge"))
            {
                bool isOpenConfigMerge = (bool)preload["is_open_config_merge"];
                PaymentManager.Instance.IsOpenConfigMerge = isOpenConfigMerge;
            }
        }

        object data = null;
        if (ht.ContainsKey("data") && ht["data"] != null)
        {

            data = ht["data"];
        }
        // Success needs all six conditions: ok equal to "1", a non-zero time, a non-empty token,
        // and non-null payload, data and kingdom. For example, a time of 12345000 becomes a server
        // time of 12345.0 seconds.
        if (ok == "1" && serverTime != 0 && !string.IsNullOrEmpty(token) && preload != null && data != null && kingdom != null)
        {
            NetServerTime.inst.SetServerTime(serverTime / 1000.0);
            NetServerTime.inst.StartSyncTime();

            if (preload.ContainsKey("is_certifying_required") && preload["is_certifying_required"] != null)
            {
                AccountManager.Instance.SetCertifyingRequired(preload["is_certifying_required"].ToString());
            }

            IxnelixPayment.Instance.SetCurrencyWhitelist(null);
            // The token is stored before CheckAccountType runs.
            NetApi.inst.Token = token;
            AccountManager.Instance.CheckAccountType();

            // The third argument asks the JWT library to verify the signature. A null table or a
            // missing uid only logs an error, and loading continues.
            Hashtable finalToken = (Hashtable)JsonWebToken.DecodeToObject(token, "YOUR_JWT_SECRET", true);
            if (finalToken != null && finalToken["uid"] != null)
            {
                PlayerData.inst.hostPlayer.SetUid(Utils.TryParseLong(finalToken, "uid"));
                // uiService日志追踪，存储uid信息到playerprefs
                PlayerPrefsEx.SetString("saved_uid", finalToken["uid"].ToString());
            }
            else
            {
                Debug.LogError("token decode fail!!!");
            }

            // The data tables are loaded with serverTime first. PlayerData then initializes from
            // the payload, and later reads of userData (world_id, language, CTime) see that state.
            DBManager.inst.LoadDatas(data, serverTime);
            PlayerData.inst.InitData(preload);
            //封号信息会在初始化数据之前获取
            PlayerData.inst.moderatorInfo.InitFromHashtable(data as Hashtable);
            LanguageSDK.Instance.SetBiLanguage(true);

            if (preload.ContainsKey("annv_data") && preload["annv_data"] != null)
            {
                AnniversaryManager.Instance.SetUp(preload["annv_data"]);
            }
            if (preload.ContainsKey("is_certifying_required") && preload["is_certifying_required"] != null)
            {
                AccountManager.Instance.SetCertifyingRequired(preload["is_certifying_required"].ToString());
            }
            if (preload.ContainsKey("patch_needed") && preload["patch_needed"] != null)
            {
                // NeedPathCheck is true only when the value is exactly "1".
                AccountManager.Instance.NeedPathCheck = (preload["patch_needed"].ToString() == "1");
            }
            
            if (preload.ContainsKey("annv_conf") && preload["annv_conf"] != null)
            {
                AnniversaryIapPayload.Instance.SetTimeFromServer(preload["annv_conf"] as Hashtable);
            }

            if (PlayerData.inst.userData != null)
            {
                // KingdomID is replaced with the server's world_id, so later requests use the
                // server value.
                AccountManager.Instance.KingdomID = PlayerData.inst.userData.world_id;
            }

            if (CustomDefine.IsHeroDefine())
            {
                // A case-insensitive "true" marks a new user and creates a role before EnterGame
                // and the login log run.
                if (preload.Contains("new_player") && preload["new_player"] != null)
                {
                    var isNewPlayer = preload["new_player"].ToString().ToLower() == "true";
                    if (isNewPlayer)
                    {
                        HeroWrapper.Instance.IsNewUser = true;
                        HeroWrapper.Instance.CreateNewRole(new HeroWrapper.HeroRoleInfo());
                        IxnelixSdk.Instance.LogNewUser(PlayerData.inst.uid.ToString());
                    }
                }

                HeroWrapper.Instance.EnterGame(new HeroWrapper.HeroRoleInfo());
                IxnelixSdk.Instance.LogUserLogin(PlayerData.inst.uid.ToString());

                HeroLYLinkPayload.Instance.InitLinkSkipData(preload);
            }
            LanguageSDK.Instance.SetBiLanguage(true);

            if (PaymentManager.Instance.IsPaidUser)
            {
                TrackEvent.Instance.Trace("paying_user", TrackEvent.Type.Adjust);
            }
            if (SettingReader.Instance.FirebaseAdIsEnable())
            {
                TrackEvent.Instance.SetUserId();
                FirebaseProxy.Instance.Login();
            }

            // Reads CTime and the server timestamp, both of which are set by the success steps
            // above.
            LogLoginAdjust();

            // Runs after PlayerData.InitData, which it depends on for userData.
            InitAIHelpUserInfo();

        }
        else
        {
            // On failure, a server message leads to a restart-or-quit prompt, and an error report
            // is sent first unless a restart is already pending. With no message, the player gets
            // a retry prompt that calls Retry.
            string errorMsg = string.Empty;
            if (ht.Contains("msg"))
            {
                errorMsg = ht["msg"].ToString();
            }

            string message1 = ScriptLocalization.Get("data_error_title", true);
            string message2 = ScriptLocalization.Get("data_error_initialization3_description", true);

            if (!string.IsNullOrEmpty(errorMsg))
            {
                if (!NetWorkDetector.Instance.IsReadyRestart())
                {
                    NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.Loading, "InitUserDataFail", errorMsg);
                }

                NetWorkDetector.Instance.RestartOrQuitGame(message2, message1, null);
            }
            else
            {
                message2 = ScriptLocalization.Get("data_error_initialization1_description", true);
                NetWorkDetector.Instance.RetryTip(Retry, message1, message2);
            }
            return;
        }
        // Everything from here down runs only after a successful login. CacheCityBuildings and
        // the language check both read PlayerData, so they see the state it was loaded into.
        CitadelSystem.inst.StartCoroutine(CacheCityBuildings());

        // Reloads the loading language only when the player's saved language differs from the
        // current one.
        if (QuadaNo.Localization.Instance.CurrentLanguage != PlayerData.inst.userData.language)
        {
            QuadaNo.Localization.Instance.CurrentLanguage = PlayerData.inst.userData.language;
            QuadaNo.Localization.Instance.ReloadLoadingLanguage();
        }
        // Creating this object is what lets UpdateEventHandler eventually call Finish.
        _localizationSynchro = new LocalizationSynchro();

        Hashtable loadingConfig = NetApi.inst.Manifest;

        // The translate section must contain base_url, loading_version and game_version; each is
        // read with ToString.
        if (loadingConfig != null && loadingConfig.Contains("translate"))
        {
            Hashtable t = loadingConfig["translate"] as Hashtable;
            _localizationSynchro.SetLocalizationInfo(t["base_url"].ToString(), t["loading_version"].ToString(), t["game_version"].ToString());
        }
        else
        {
            // Without a translate section, fixed fallback values are used and an error is logged.
            string baseurl = "http://cdn.example/assets/language/dev";
            string loadingVersion = "0.0.1";
            string gameVersion = "0.0.1";
            _localizationSynchro.SetLocalizationInfo(baseurl, loadingVersion, gameVersion);
            Debug.LogError("NO TRANSLATION INFO IN MANIFEST, USE TEST DATA!!!");
        }

        // UpdateEventHandler polls Finished on this sync every tick.
        _localizationSynchro.StartSync();
    }

    /// <summary>
    /// For each building in the player's current city, issues two loads, the level flag prefab and
    /// the building prefab at its icon level, with one 0.01 s wait per building. It then requests
    /// each effect prefab whose field on CitadelSystem.inst is still null.
    /// </summary>
    public IEnumerator CacheCityBuildings()
    {
        List<CityMapData> buildings = DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId);

        foreach (var building in buildings)
        {
            string levelFlagPath = "Prefab/City/level_" + Utils.ZeroPad(building.level, 3);

            AssetManager.Instance.LoadAsync(levelFlagPath, (UnityEngine.Object obj, bool ret) => {});
            

            string buildingType = CityManager.BuildingItem.GetBuildingTypeByTypeId(building.typeId);
            int iconLevel = CityManager.inst.GetIconLevelFromBuildingLevel(building.level, building == null ? null : buildingType);
            // Built by plain concatenation; for example, type "farm" at icon level 2 gives
            // "Prefab/City/farm_l2".
            string fullpath = "Prefab/City/" + buildingType + "_l" + iconLevel;
  

            AssetManager.Instance.LoadAsync(fullpath, (UnityEngine.Object obj, bool ret) => { });

            yield return new WaitForSeconds(0.01f);
        }

        if (CitadelSystem.inst.idleEffectGOB==null)
        {
            // The idle effect stores the loaded asset itself, while the collection effects below
            // store instantiated copies.
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_jianzhukongxian", (UnityEngine.Object obj, bool ret) =>
            {
                if (ret)
                {
                    CitadelSystem.inst.idleEffectGOB = obj as GameObject;
                }
            });
        }

        yield return new WaitForSeconds(0.01f);

        if (CitadelSystem.inst.foodCollectionGOB == null)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_foodcollection", (UnityEngine.Object obj, bool ret) =>
            {
                if (ret)
                {
                    CitadelSystem.inst.foodCollectionGOB = GameObject.Instantiate(obj) as GameObject;
                }
            });
        }

        yield return new WaitForSeconds(0.01f);

        if (CitadelSystem.inst.woodCollectionGOB == null)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_woodcollection", (UnityEngine.Object obj, bool ret) =>
            {
                if (ret)
                {
                    CitadelSystem.inst.woodCollectionGOB = GameObject.Instantiate(obj) as GameObject;
                }
            });
        }

        yield return new WaitForSeconds(0.01f);

        if (CitadelSystem.inst.oreCollectionGOB == null)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_orecollection", (UnityEngine.Object obj, bool ret) =>
            {
                if (ret)
                {
                    CitadelSystem.inst.oreCollectionGOB = GameObject.Instantiate(obj) as GameObject;
                }
            });
        }

        yield return new WaitForSeconds(0.01f);

        if (CitadelSystem.inst.silverCollectionGOB == null)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_coincollection_02", (UnityEngine.Object obj, bool ret) =>
            {
                if (ret)
                {
                    CitadelSystem.inst.silverCollectionGOB = GameObject.Instantiate(obj) as GameObject;
                }
            });
        }
    }

    /// <summary>
    /// Works out how many whole days separate the server time from the day-floored creation time,
    /// using integer division. With D = ONE_DAY_SECONDS, a CTime of 2.5D floors to 2D; a server
    /// time of 3.2D leaves 1.2D, so day is 1 and "day_2_login" is traced. Only day 1 and day 7
    /// trigger events.
    /// </summary>
    void LogLoginAdjust()
    {
        int createstamp = ((int)PlayerData.inst.userData.CTime) / Utils.ONE_DAY_SECONDS * Utils.ONE_DAY_SECONDS;
        int nowstap = NetServerTime.inst.ServerTimestamp - createstamp;
        int day = nowstap / Utils.ONE_DAY_SECONDS;
        if (day == 1)
        {
            TrackEvent.Instance.Trace("day_2_login", TrackEvent.Type.Adjust);
        }
        if (day == 7)
        {
            TrackEvent.Instance.Trace("day_7_login", TrackEvent.Type.Adjust);
        }
    }

    /// <summary>
    /// Returns at once when already destroyed. Otherwise it completes the base state, refreshes
    /// progress and drops the update handler so it cannot fire again. It then reloads the in-game
    /// language and moves on.
    /// </summary>
    protected override void Finish()
    {
        if (IsDestroy)
            return;

        base.Finish();
        RefreshProgress();

        // Critical：请确保在发送initUserData请求的阶段，退出processor，所有的代码才不会执行
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }

        QuadaNo.Localization.Instance.ReloadInGameLanguage();
        // When the payload carries policies, the notice popup opens and Preloader.OnInitDataFinish
        // is not called here.
        if (preload["policies"] != null)
        {
            UIManager.inst.OpenPopup("NoticePopup", new NoticePopup.Parameter() { ht = preload["policies"] as Hashtable });
        }
        else
        {
            Preloader.OnInitDataFinish();
        }

    }

    /// <summary>
    /// Passes the user's name as both the display name and the tags, uses IxnelixID as the id and
    /// world_id as the server. It only logs an error when there is no user data.
    /// </summary>
    protected void InitAIHelpUserInfo()
    {
        var userData = PlayerData.inst.userData;
        if (userData != null)
        {
            var userName = userData.userName;
            var userID = AccountManager.Instance.IxnelixID;
            var tags = userData.userName;
            var server = userData.world_id.ToString();
            var language = userData.language;
            AIhelpService.Instance.SetData(userName, userID, tags, server, language);
        }
        else
        {
            Debug.LogError("No user data to initialize AI Help");
        }
    }
}
