/*
 * Wraps the SDK's account, SDK and Facebook agents in one lazily created object that installs the
 * SDK, opens a login session, tracks which social accounts are bound and mirrors their names and
 * emails into PlayerPrefs. Initialize creates the SDK agent and installs the SDK. The
 * install-success handler then creates the account and Facebook agents, wires their events, and
 * either opens a session or starts the U8 login. OnAccountInstallFinish caches the logged-in
 * social account and calls the caller back. Later bind, switch, unbind and logout results arrive
 * as agent events; these update the accounts dictionary, send player:bindAccount or
 * player:unbindAccount, and raise the public events. A server sync rebuilds the dictionary through
 * DecodeAccountBindData and AddAccount, and other helpers handle deep links, support,
 * verification, review prompts and user-info reporting.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

using Ixnelix;


/// <summary>
/// Singleton facade over the Ixnelix SDK for sign-in, social binding, deep links and support
/// prompts. It also acts as the delegate that receives the GAID callback. Bound accounts are kept
/// per IxnelixAccountType, so there is at most one per type.
/// </summary>
public class AccountManager : Ixnelix.IxnelixSdkUtils.IDelegate
{
    /// <summary>
    /// IsCanRecommend compares the stronghold level with these values by equality. Level 13 yields
    /// 13, while level 14 yields 0, so a level that is passed without a prompt is not matched
    /// later.
    /// </summary>
    public int[] recommendLevels = new int[] { 10, 13, 16 }; //if user is at one of these level then the test data is true, we should show the recommend review feature
    #region Private Variables
    /// <summary>
    /// Set on the first read of Instance and never cleared in this class.
    /// </summary>
    static AccountManager _instance;
    /// <summary>
    /// accountAgent and fbAgent are created in OnIxnelixSDKInstallSuccess, and sdkAgent in
    /// Initialize. Until then they are null, which is why several members test them, and why
    /// CacheAccount and the PlayerPrefs name helpers must not run earlier.
    /// </summary>
    IxnelixAccountAgent accountAgent;
    IxnelixSDKAgent sdkAgent;
    IxnelixFacebookAgent fbAgent;
	/// <summary>
	/// Stored by Initialize. It is invoked by OnAccountInstallFinish, or directly on install
	/// success for the SQWan and Hero packages. A later Initialize replaces it.
	/// </summary>
	System.Action<bool> OnInitCompleteCallBack;
    /// <summary>
    /// Set to true by OnHelpShiftCallBack when sdkAgent raises OnHelpShiftReceive. Only the
    /// HelpShift setter clears it.
    /// </summary>
    bool helpShift = false;
    /// <summary>
    /// Holds the success flag passed to OnAccountInstallFinish, or true after install success for
    /// the SQWan and Hero packages. When it is true and an account agent exists, Initialize reuses
    /// the session instead of installing again.
    /// </summary>
    bool init = false;
    int taskId;
	#endregion
    #region Public variables
    public const int WALL_LEVEL = 5;

    /// <summary>
    /// DecodeAccountBindData reads server slots 1 to 5 using its own literal 5, which matches this
    /// value.
    /// </summary>
    public const int MAX_ACCOUNT = 5;
    /// <summary>
    /// PlayerPrefsEx key under which SaveAccount stores _accountId and GetAccount reads it back.
    /// </summary>
    public const string AccountKey = "dw_account_id";
    string _accountId = string.Empty;
    int maxTime = 30; //登录超时时间
    /// <summary>
    /// Set to Time.time when LoginAccount starts a login.
    /// </summary>
    float time = 0;
    /// <summary>
    /// Filled asynchronously by OnIxnelixSdkUtilsGetGaidCallback after GetGaid. It stays empty
    /// until that callback arrives.
    /// </summary>
    string _gaid = string.Empty;
    /// <summary>
    /// Once LockReplaceAccount sets this, IsLastBind returns false for the rest of the process,
    /// because nothing here resets it.
    /// </summary>
    bool _replaceLock = false;
    /// <summary>
    /// True means no real-name check is needed. GetIdentity sets it from the server's required
    /// flag, SetVerification resets it to true, and CanShowVerification only goes on while it is
    /// false.
    /// </summary>
    bool _isVerification = true;
    /// <summary>
    /// These strings are the server's type names and also prefix the PlayerPrefs keys.
    /// GetAccountType and GetNormalType convert between them and IxnelixAccountType, so a new type
    /// must be added to both switches.
    /// </summary>
    public const string ACCOUNT_TYPE_EMAIL = "email";
    public const string ACCOUNT_TYPE_FACEBOOK = "facebook";
    public const string ACCOUNT_TYPE_GOOGLE_PLUS = "googlePlus";
    public const string ACCOUNT_TYPE_GAME_CENTER = "gameCenter";
    public const string ACCOUNT_TYPE_VK = "vk";
    public const string ACCOUNT_TYPE_WE_CHAT = "weChat";
    /// <summary>
    /// OnBindAccountSuccess fires after a non-Facebook bind in SaveCurrentAccount, or once Facebook
    /// user data arrives. OnUnBindAccountSuccess fires after the SDK reports an unbind.
    /// OnGetFacebookDataSuccess fires before the Facebook entry is cached.
    /// </summary>
    public event System.Action OnBindAccountSuccess;
    public event System.Action OnUnBindAccountSuccess;
    public event System.Action OnGetFacebookDataSuccess;
    #endregion

    /// <summary>
    /// Builds the single instance on first access, and every later call returns the same object, so
    /// all fields below are shared process-wide.
    /// </summary>
    public static AccountManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AccountManager();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Local channel-source entries added through AddGift. The Gift getter lets these win over
    /// sdkAgent.Gift entries that have the same key.
    /// </summary>
    Dictionary<string, string> _gift = new Dictionary<string, string>();


#region 简单的账户接口
    /// <summary>
    /// channelSourceName 字段数据使用
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void AddGift(string key, string value)
    {
        // Inserts a new key or overwrites an existing one, so the latest value wins. Calling
        // AddGift("a","1") and then AddGift("a","2") leaves "2".
        if (!_gift.ContainsKey(key))
        {
            _gift.Add(key, value);
        }
        else
        {
            _gift[key] = value;
        }
    }

    /// <summary>
    /// Builds a new merged dictionary on every read. Local _gift entries are copied first, then
    /// sdkAgent.Gift entries whose keys are not present yet, so a key in both sources keeps the
    /// local value. Editing the returned dictionary leaves both sources unchanged.
    /// </summary>
    public Dictionary<string, string> Gift
    {
        get
        {
            Dictionary<string, string> retVal = new Dictionary<string, string>();
            if (_gift.Count > 0)
            {
                using (Dictionary<string, string>.KeyCollection.Enumerator item = _gift.Keys.GetEnumerator())
                {
                    while (item.MoveNext())
                    {
                        if (!retVal.ContainsKey(item.Current))
                        {
                            retVal.Add(item.Current, _gift[item.Current]);
                        }
                    }
                }
            }
            // sdkAgent is null before Initialize; in that case only the local entries are
            // returned.
            if (null != sdkAgent && sdkAgent.Gift.Count > 0)
            {
                using (Dictionary<string, string>.KeyCollection.Enumerator item = sdkAgent.Gift.Keys.GetEnumerator())
                {
                    while (item.MoveNext())
                    {
                        if (!retVal.ContainsKey(item.Current))
                        {
                            retVal.Add(item.Current, sdkAgent.Gift[item.Current]);
                        }
                    }
                }
            }
            return retVal;
        }
    }

    /// <summary>
    /// 只有俄罗斯版本才需要推送渠道的数据，日本暂时也不需要
    /// 这个函数写在这里，方便之后可以按地区开启
    /// </summary>
    /// <returns></returns>
    public bool CanShowVK()
    {
        // The editor always shows VK, and CN and MJ1 builds never do. Otherwise the answer depends
        // on language: before login (no userData) the device localization language is checked, and
        // after login the player's stored language. Only "ru" and "ru_RU" return true.
        if (Application.isEditor)
            return true;
         
        if (CustomDefine.IsCNDefine() || CustomDefine.IsMJ1Define())
        {
            return false;
        }
        //pre login
        if (PlayerData.inst.userData == null)
        {
            if (Language.Instance.GetLocalizationLanguage() == "ru" || Language.Instance.GetLocalizationLanguage() == "ru_RU")
            {
                return true;
            }
        }

        if (PlayerData.inst.userData != null)
        {
            if (PlayerData.inst.userData.language == "ru" || PlayerData.inst.userData.language == "ru_RU")
            {
                return true;
            }
        }

        return false;

    }
   
    /// <summary>
    /// When true, the next LogUserInfo sends player:patch once and clears the flag.
    /// </summary>
    public bool NeedPathCheck { set; get; }

    /// <summary>
    /// Returns true only when a pending deep link opened a dialog and was cleared. The editor
    /// always returns false.
    /// </summary>
    public bool CheckDeepLink()
    {
        if (Application.isEditor)
        {
            return false;
        }
        if (sdkAgent != null && !string.IsNullOrEmpty(sdkAgent.DeepLinkURL))
        {
            string pattern = @"(\w*=\w+)";// "a=b";
            string str = sdkAgent.DeepLinkURL;
            Regex r = new Regex(pattern);
            MatchCollection matches = r.Matches(str);

            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            if (matches.Count > 0)
            {                
                for (IEnumerator ie = matches.GetEnumerator(); ie.MoveNext();)
                {
                    Match match = ie.Current as Match;
                    string[] sStrings = match.Value.Split('=');
                    if (sStrings.Length > 1)
                    {
                        if (!paramDic.ContainsKey(sStrings[0]))
                        {
                            paramDic.Add(sStrings[0], sStrings[1]);
                        }
                    }
                }
            }
            // Every pending deep link is reported as a retarget BI event, with its parameters as
            // JSON in d_c1, whether or not it leads to a dialog below.
            BIStep stp = new BIStep();
            stp.value = Utils.Object2Json(paramDic);
            stp.key = "deeplink_params";

            BIDataFormat Bif = new BIDataFormat();
            Bif.d_c1 = stp;

            string s = Utils.Object2Json(Bif);
            NetWorkDetector.Instance.PushBI("retarget", s);


        // This is a substring test, checked before page=2, so "page=12" also takes this branch.
        // Players in an alliance get the alliance dialog; others get the join dialog.
        if (sdkAgent.DeepLinkURL.IndexOf("page=1") > -1)
            {
                if (PlayerData.inst.allianceId > 0)
                {
                    UI.UIManager.inst.OpenDlg("Alliance/AllianceDlg", null, true, true, true);
                }
                else
                {
                    UI.UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg", null, true, true, true);
                }
                // Clearing the link keeps the next call from opening the same dialog again. A link
                // that matches neither page stays in place, and the method returns false.
                sdkAgent.ClearDeepLink();
                return true;
            }
            else if (sdkAgent.DeepLinkURL.IndexOf("page=2") > -1)
            {
                UI.UIManager.inst.OpenDlg("Activity/ActivityMainDlg", null, true, true, true);
                sdkAgent.ClearDeepLink();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Google Play here and Facebook below are hidden only in CN builds, where CanShowWechat is
    /// true instead.
    /// </summary>
    public bool CanShowGoolgePlay()
    {
        if (CustomDefine.IsCNDefine())
        {
            return false;
        }
        return true;
    }

    public bool CanShowFacebook()
    {
        if (CustomDefine.IsCNDefine())
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// One-way switch with no matching unlock, so IsLastBind stays false from here on.
    /// </summary>
    public void LockReplaceAccount()
    {
        _replaceLock = true;
    }
    public bool ReplaceLock()
    {
        return _replaceLock;
    }
    /// <summary>
    /// WeChat is shown exactly in CN builds. CanShowHelpShift and LogUserInfo also use this as
    /// their CN test.
    /// </summary>
    public bool CanShowWechat()
    {
        return CustomDefine.IsCNDefine();
    }

    /// <summary>
    /// 是否显示C2C功能
    /// </summary>
    /// <returns></returns>
    public bool CanShowHelpShift()
    {
        // Nothing is shown until the server turns on _isShowContact through SetGMContact. After
        // that, CN builds always qualify. Other builds qualify only when a user is loaded and
        // either the device localization or the player's language is zh-TW or zh-CN.
        if (_isShowContact)
        {
            if (CanShowWechat())
            {
                return true;
            }
            if (PlayerData.inst.userData != null)
            {
                if (Language.Instance.GetLocalizationLanguage() == "zh-TW" || Language.Instance.GetLocalizationLanguage() == "zh-CN")
                {
                    return true;
                }
            }
            if (PlayerData.inst.userData != null)
            {
                if (PlayerData.inst.userData.language == "zh-TW" || PlayerData.inst.userData.language == "zh-CN")
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Wired to sdkAgent.OnHelpShiftReceive in Initialize. It records a pending support message and
    /// shows a toast.
    /// </summary>
    public void OnHelpShiftCallBack()
    {
        HelpShift = true;
        ToastManager.Instance.AddBasicToast("toast_helpshift_message");
    }
    public bool HelpShift
    {
        get
        {
            return helpShift;
        }
        set
        {
            helpShift = value;
        }
    }

    /// <summary>
    /// Receives the GAID through the IxnelixSdkUtils delegate interface that this class implements.
    /// </summary>
    public void OnIxnelixSdkUtilsGetGaidCallback(string gaid)
    {
        _gaid = gaid;
    }
    /// <summary>
    /// Registers this object as the delegate before requesting, so the result lands in
    /// OnIxnelixSdkUtilsGetGaidCallback. Gaid stays empty until then.
    /// </summary>
    public void GetGaid()
    {
        Ixnelix.IxnelixSdkUtils.Instance.SetDelegate(this);
        Ixnelix.IxnelixSdkUtils.Instance.GetGAID();
    }
    public string Gaid
    {
        get
        {
			return _gaid;
        }
        private set
        {
            _gaid = value;
        }
    }



    /// <summary>
    /// 重置实名认证
    /// </summary>
    public void SetVerification()
    {
        _isVerification = true;
    }
    #region 游戏登录时间相关
    /// <summary>
    /// Minimum number of seconds between two verification prompts in CanShowVerification.
    /// </summary>
    int showTime = 7200; // 两小时的秒数
    #endregion
    public bool IsVerification()
    {
        return _isVerification;
    }

    /// <summary>
    /// 是否可以展示实名认证调查问卷
    /// </summary>
    /// <returns></returns>
    public bool CanShowVerification()
    {
        // When this returns true it also stores the current server time under verification_time,
        // so a second call within two hours returns false. Example: last shown at 1000, now 8200,
        // stronghold level 6 → 8200 − 1000 = 7200 ≥ 7200, so it returns true and saves 8200.
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsU8Define() || CustomDefine.IsHeroDefine())
        {
            return false;
        }
        if (IsVerification() == true)
        {
            return false;
        }
        long lev = PlayerData.inst.CityData.mStronghold.mLevel;
        int timestamp = NetServerTime.inst.ServerTimestamp - PlayerPrefsEx.GetIntByUid("verification_time");  // 当前时间戳   上次弹出的时间戳
        if (lev >= 6 && timestamp >= showTime)
        {
            PlayerPrefsEx.SetIntByUid("verification_time", NetServerTime.inst.ServerTimestamp);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 显示实名认证调查问卷
    /// </summary>
    public void ShowVerification()
    {
        // Repeats the channel check, then relies on CanShowVerification, which also records the
        // time of this display.
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsU8Define() || CustomDefine.IsHeroDefine())
        {
            return;
        }
        if (CanShowVerification())
        {
            UI.UIManager.inst.OpenDlg("VerificationDlg", null, true, true, true);
        }
    }

    #region 联系客服

    /// <summary>
    /// ixnelix id
    /// </summary>
    public string IxnelixID
    {
        get
        {
			// Empty before the account agent exists.
			if (accountAgent == null) return string.Empty;
            return accountAgent.IxnelixID;
        }
    }

    /// <summary>
    /// 展示CS对话,把显示逻辑和流程都封装在sdk中"超链接"
    /// </summary>
    public void ShowFASQs()
    {
        // Hero builds open an external IM URL from settings only when the show_hero_im switch is
        // on and the URL is not empty. They never fall through to the help popup.
        if (CustomDefine.IsHeroDefine())
        {
            string url = SettingReader.Instance.GetHeroImUrl();
            bool isShow = SwitchManager.Instance.GetSwitch("show_hero_im");
            if (!string.IsNullOrEmpty(url) && isShow)
                Application.OpenURL(url);
            return;
        }

        bool showNew = SwitchManager.Instance.GetSwitch("show_new_help_android");
        bool showOld = SwitchManager.Instance.GetSwitch("show_old_help");

        // The popup shows whichever of the new and old help entries are switched on. With both
        // switches off, the player gets a support-closed toast instead, provided toastManager
        // exists.
        if (showNew || showOld)
        {
            HelpSettingPopup.Parameter p = new HelpSettingPopup.Parameter();
            p.ShowNew = showNew;
            p.ShowOld = showOld;

            UI.UIManager.inst.OpenPopup("HelpSettingPopup", p);
        }
        else if (UI.UIManager.inst.toastManager != null)
        {
            string toastContent = I2.Loc.ScriptLocalization.Get("toast_contact_support_closed");
            UI.UIManager.inst.toast.Show(toastContent, null);
        }
    }
    public void ShowConversation()
    {
        Ixnelix.IxnelixHelpshift.Instance.ShowConversation();
    }

    /// <summary>
    /// ixnelix session key   For Http Request
    /// </summary>
    public string SessionKey
    {
        get
        {
			if (accountAgent == null) return string.Empty;
            return accountAgent.SessionKey;
        }
    }
    #endregion



    /// <summary>
    /// Bound accounts keyed by type. It is filled from server data (AddAccount) and from the
    /// current login (OnAccountInstallFinish, SaveCurrentAccount). ClearAccounts, Initialize and
    /// DecodeAccountBindData empty it, and IsNotBindAccount, IsBind and IsLastBind read it.
    /// </summary>
    Dictionary<IxnelixAccountType, AccountInfo> accounts = new Dictionary<IxnelixAccountType, AccountInfo>();

    public void ClearAccounts()
    {
        accounts.Clear();
    }

    /// <summary>
    /// Does nothing until the account agent exists and reports a logged-in session.
    /// </summary>
    public void ShowUserCenter()
    {
        if (accountAgent != null && accountAgent.IsLoggedIn)
        {
           Ixnelix.IxnelixAccount.Instance.ShowUserCenter();
        }
    }

    /// <summary>
    /// 绑定账户，从服务器端读取
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public void AddAccount(string id, string type, int ctime)
    {
        // Skipped in the editor and for an empty id or type, and it needs accountAgent set. The
        // name and email are read back from PlayerPrefs under the current IxnelixID, so they are
        // empty unless this device cached them earlier. IsSyn marks the entry as already known to
        // the server, so CheckAccountType does not bind it again. An unlisted type string maps to
        // FPAccountTypeUnknown, so all such entries share one slot.
        if (Application.isEditor) return ;
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(type)) return;

        AccountInfo account = new AccountInfo();

        account.AccountID = id;
        account.AccountType = GetAccountType(type);
        account.AccountName = GetAccountName(type);
        account.AccountEmail = GetAccountEmail(type);
        account.Type = type;
        account.CTime = ctime;
        account.IsSyn = true;
        CacheAccount(account);
    }
    /// <summary>
    /// Adds or replaces the entry for account.AccountType, so the newest account of a type wins. It
    /// then writes the name and email to PlayerPrefs without calling PlayerPrefs.Save.
    /// </summary>
    private void CacheAccount(AccountInfo account)
    {
        if (!accounts.ContainsKey(account.AccountType))
        {
            accounts.Add(account.AccountType, account);
        }
        else
        {
            accounts[account.AccountType] = account;
        }
        // Local keys have the form "<type>_<IxnelixID>_accountName". For example,
        // "facebook_123_accountName" and "facebook_123_accountEmail". GetAccountName,
        // GetAccountEmail and OnUnBindAccountSuccessDelegate must build exactly the same strings.
        // This needs accountAgent to be set.
        string key = account.Type + "_" + this.accountAgent.IxnelixID.ToString() + "_accountName";
        string value = account.AccountName;

        PlayerPrefs.SetString(key, value);
        key = account.Type + "_" + this.accountAgent.IxnelixID.ToString() + "_" + "accountEmail";
        value = account.AccountEmail;

        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Reads the cached name for a server type string. PlayerPrefs.GetString returns an empty
    /// string when the key is absent.
    /// </summary>
    string GetAccountName(string type)
    {

        string key = type + "_" + this.accountAgent.IxnelixID.ToString() + "_accountName";
        string value = PlayerPrefs.GetString(key);

        return value;
    }
    string GetAccountEmail(string type)
    {
        string key = type + "_" + this.accountAgent.IxnelixID.ToString() + "_" + "accountEmail";
        string value = PlayerPrefs.GetString(key);

        return value;
    }

    /// <summary>
    /// Strings that are not listed map to FPAccountTypeUnknown. Keep this switch and GetNormalType
    /// in step.
    /// </summary>
    IxnelixAccountType GetAccountType(string type)
    {
        IxnelixAccountType retVal = IxnelixAccountType.FPAccountTypeUnknown;
        switch (type)
        {
            case ACCOUNT_TYPE_FACEBOOK:
                retVal = IxnelixAccountType.FPAccountTypeFacebook;
                break;
            case ACCOUNT_TYPE_GOOGLE_PLUS:
                retVal = IxnelixAccountType.FPAccountTypeGooglePlus;
                break;
            case ACCOUNT_TYPE_EMAIL:
                retVal = IxnelixAccountType.FPAccountTypeEmail;
                break;
            case ACCOUNT_TYPE_GAME_CENTER:
                retVal = IxnelixAccountType.FPAccountTypeGameCenter;
                break;
            case ACCOUNT_TYPE_VK:
                retVal = IxnelixAccountType.FPAccountTypeVK;
                break;
            case ACCOUNT_TYPE_WE_CHAT:
                retVal = IxnelixAccountType.FPAccountTypeWechat;
                break;
        }
        return retVal;
    }
     
    /// <summary>
    /// 登录facebook，获取用户数据，并显示缩略图  
    /// </summary>
    public void GetFaceBookUserData()
    {
        // The result arrives later through fbAgent.OnFetchUserDataSuccess, so callers subscribe
        // OnGetUserDataSuccess before calling this.
        IxnelixFacebook.Instance.GetUserData();
    }

    /// <summary>
    /// 获取facebook用户信息
    /// </summary>
    public IxnelixSocialUser FacebookUser
    {
        // fbAgent exists only after SDK install success, so read this only after that point.
        get
        {
            return fbAgent.UserData;
        }
    }

    /// <summary>
    /// Unsubscribes itself first, so each fetch is handled once. It fills the Facebook entry placed
    /// by OnAccountInstallFinish or SaveCurrentAccount (or a new one) with the SNS id and the
    /// fetched name and email, then caches it. It sends player:bindAccount only when
    /// SaveCurrentAccount set needToBind; a restored session has the flag cleared, so that path
    /// only refreshes local data. OnBindAccountSuccess fires in both cases.
    /// </summary>
    private void OnGetUserDataSuccess()
    {
        fbAgent.OnFetchUserDataSuccess -= OnGetUserDataSuccess;

        if (OnGetFacebookDataSuccess != null)
        {
            OnGetFacebookDataSuccess();
        }

        AccountInfo account = null;
        if (accounts.ContainsKey(IxnelixAccountType.FPAccountTypeFacebook))
        {
            account = accounts[IxnelixAccountType.FPAccountTypeFacebook];
        }
        else
        {
            account = new AccountInfo(); 
        }
        account.AccountID = accountAgent.SNS;
        account.AccountEmail = fbAgent.UserData.GetEmail();
        account.AccountName = fbAgent.UserData.GetName();
        account.AccountType = accountAgent.AccountType;
        account.Type = GetNormalType(accountAgent.AccountType);
        CacheAccount(account);

        if (needToBind)
        {
            // Cleared before sending, so a repeated fetch does not bind twice.
            needToBind = false;
            RequestManager.inst.SendRequest("player:bindAccount", Utils.Hash("account_name", account.AccountID, "account_type", account.Type), null);
        }

        if (OnBindAccountSuccess != null)
        {
            this.OnBindAccountSuccess();
        }
    }

    /// <summary>
    /// 游戏初始化
    /// </summary>
    public void Initialize(System.Action<bool> callBack)
    {
        // On repeat calls, SQWan and Hero packages answer true at once and stop here, since their
        // install path never creates an account agent.
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsHeroDefine())
        {
            if(init == true)
            {
                callBack(true);
                return;
            }
        }


        // Bindings are dropped on every start and rebuilt from the login result and from later
        // server syncs.
        accounts.Clear();
        this.OnInitCompleteCallBack = callBack;
        // Re-entry after an earlier successful start. The SDK is already installed, so only the
        // delegates are re-attached. U8 builds report false and leave login to the splash-screen
        // flow. An existing session completes at once; a missing one is reopened with OpenSession
        // and finishes through OnAccountInstallFinish.
        if (init && accountAgent != null)
        {
            Ixnelix.IxnelixSdk.Instance.SetDelegate(sdkAgent);
            Ixnelix.IxnelixAccount.Instance.SetDelegate(accountAgent);
            if (CustomDefine.IsU8Define())
            {
                this.OnAccountInstallFinish(false);
                return;
            }
            
            if (accountAgent.IsLoggedIn)
            {
                this.OnAccountInstallFinish(accountAgent.IsLoggedIn);
            }
            else
            {
                accountAgent.OnInitCompleteCallBack = this.OnAccountInstallFinish;
                IxnelixAccount.Instance.OpenSession();
            }
            return;
        }

        // Created once. Its handlers are attached only here, so repeat calls do not subscribe
        // twice.
        if (sdkAgent == null)
        {
            sdkAgent = new IxnelixSDKAgent();
            sdkAgent.OnInstallSuccessHandler += OnIxnelixSDKInstallSuccess;
            sdkAgent.OnHelpShiftReceive += this.OnHelpShiftCallBack;
            sdkAgent.OnReveiveDeepLinkHandler += this.OnDeepLinkHandler;
        }

        // Both paths end in OnIxnelixSDKInstallSuccess: directly when the SDK is already
        // installed, or through sdkAgent.OnInstallSuccessHandler after Install.
        if (!IxnelixSdk.Instance.IsSdkInstalled())
        {
            IxnelixSdk.Instance.SetDelegate(sdkAgent);
            this.Install();
        }
        else
        {
            OnIxnelixSDKInstallSuccess();
        }
    }

    /// <summary>
    /// A deep link to page 1 or 2 that arrives while the game is running triggers a lite restart.
    /// The link itself stays in sdkAgent for CheckDeepLink to consume.
    /// </summary>
    void OnDeepLinkHandler()
    {
        if (!Application.isEditor && sdkAgent != null && GameEngine.IsReady() && !string.IsNullOrEmpty(sdkAgent.DeepLinkURL))
        {
            if (sdkAgent.DeepLinkURL.IndexOf("page=1") > -1
                || sdkAgent.DeepLinkURL.IndexOf("page=2") > -1)
            {
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            }
        }
    }
    /// <summary>
    /// The default is production. A sandbox-SDK define overrides a production one because it is
    /// checked last. The chosen environment is applied only while SettingReader is not ready.
    /// </summary>
    void Install()
    {
        string environment = "sandbox";

        environment = "production";        

        if (CustomDefine.IsProductionSDK())
        {
            environment = "production";
        }
        if (CustomDefine.IsSandboxSDK())
        {
            environment = "sandbox";
        }
        if (!SettingReader.Instance.IsReady)
        {
            Ixnelix.Internal.IxnelixSettings.Environment = environment;
        }
        IxnelixSdk.Instance.Install();
    }

    /// <summary>
    /// SQWan and Hero packages finish here with success and no account session. Other builds create
    /// the account agent once with all its handlers and attach both agents as SDK delegates. Login
    /// then starts either through the U8 login or by opening a session, which reports back to
    /// OnAccountInstallFinish.
    /// </summary>
    void OnIxnelixSDKInstallSuccess()
    {
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsHeroDefine())
        {
            init = true;
            if (OnInitCompleteCallBack != null)
            {
                OnInitCompleteCallBack(true);
            }
            return;
        }

        if (accountAgent == null)
        {
            accountAgent = new IxnelixAccountAgent();
            accountAgent.OnLoginAccountFail += OnFirstLoginFail;
            accountAgent.OnSwitchAccountSuccess += OnSwitchAccount;
            accountAgent.OnBindAccountCallBack += OnBindAccountCallBack;
            accountAgent.OnBindAccountFail += OnBindAccountFail;
            accountAgent.OnUnbindAccountFail += OnUnBindAccountFail;
            accountAgent.OnUnbindAccountSuccessDelegate += OnUnBindAccountSuccessDelegate;
            accountAgent.OnInitCompleteCallBack = OnAccountInstallFinish;
        }

        if (fbAgent == null)
        {
            fbAgent = new IxnelixFacebookAgent();
        }

        IxnelixFacebook.Instance.SetDelegate(this.fbAgent);
        IxnelixAccount.Instance.SetDelegate(accountAgent);

        switch (CustomDefine.Channel)
        {
            case CustomDefine.ChannelEnum.U8:
                LoginU8();
                break;
            default:
                IxnelixAccount.Instance.OpenSession();
                break;
        }
    }


    //防止gm玩家提号，国外可以看到客服界面
    bool _isShowContact = false; //服务器控制，默认关闭
    /// <summary>
    /// The comparison ignores case, so "TRUE" or "True" enables contact and any other non-empty
    /// value disables it. A null or empty value leaves the current setting.
    /// </summary>
    public void SetGMContact(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            value = value.ToLower();
            this._isShowContact = value == "true" ? true : false;
        }
    }

    /// <summary>
    /// Every login failure reported by the agent ends in the restart-or-quit prompt. The RUM error
    /// is sent only while NetWorkDetector.IsReadyRestart is false.
    /// </summary>
    void OnFirstLoginFail(string msg)
    {
        // 上报登录失败打点信息
        if(!NetWorkDetector.Instance.IsReadyRestart())
            NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.SDK, "LoginFail", msg);
        string title = I2.Loc.ScriptLocalization.Get("network_error_title");
        string description = I2.Loc.ScriptLocalization.Get("network_error_login_fail_description");
        NetWorkDetector.Instance.RestartOrQuitGame(description, title, null);
    }
    /// <summary>
    /// Uses the unBindType recorded by UnBindAccount to drop the entry and its PlayerPrefs name and
    /// email. The server is told through player:unbindAccount only when the entry had a non-empty
    /// id, but the event fires regardless.
    /// </summary>
    void OnUnBindAccountSuccessDelegate()
    {
        string accountID = string.Empty;
        if (accounts.ContainsKey(unBindType))
        {
            AccountInfo account = accounts[unBindType];
            accountID = account.AccountID;

            accounts.Remove(unBindType);
        }
        string normalType = GetNormalType(unBindType);

        string key = normalType + "_" + this.accountAgent.IxnelixID.ToString() + "_accountName";
        PlayerPrefs.DeleteKey(key);
        key = normalType + "_" + this.accountAgent.IxnelixID.ToString() + "_" + "accountEmail";
        PlayerPrefs.DeleteKey(key);

        if (!string.IsNullOrEmpty(accountID))
        {
            Hashtable ht = new Hashtable();
            ht.Add("account_name", accountID);
            RequestManager.inst.SendRequest(
                                "player:unbindAccount",
                                ht,
                                null);
        }

        if (OnUnBindAccountSuccess != null)
        {
            this.OnUnBindAccountSuccess();
        }
    }
    void OnBindAccountFail(string msg)
    {
        Utils.ShowWarning(msg, ChooseConfirmationBox.ButtonState.OK_CENTER, null, I2.Loc.ScriptLocalization.Get("id_uppercase_notice"));
    }

    void OnUnBindAccountFail(string msg)
    {
        Utils.ShowWarning(msg, ChooseConfirmationBox.ButtonState.OK_CENTER);
    }

    /// <summary>
    /// Ends every login path. On success, Facebook with an SNS id but no cached SNS name gets a
    /// placeholder entry and a user-data fetch, which OnGetUserDataSuccess completes without
    /// re-binding. Facebook with a name, and Google, Game Center, VK or WeChat, are cached straight
    /// from the agent. Email and express sessions add nothing. The stored init callback runs last,
    /// after this caching.
    /// </summary>
    void OnAccountInstallFinish(bool success)
    {
        init = success;

        if (success && !string.IsNullOrEmpty(accountAgent.SNS) && accountAgent.AccountType == IxnelixAccountType.FPAccountTypeFacebook)
        {
            if (string.IsNullOrEmpty(accountAgent.SNSName)) //empty ,need to get user data from facebook
            {
                // A restored session is already bound on the server, so the fetch should only
                // refresh local data.
                needToBind = false;

                AccountInfo account = new AccountInfo();
                account.AccountType = IxnelixAccountType.FPAccountTypeFacebook;

                if (!accounts.ContainsKey(account.AccountType))
                {
                    accounts.Add(account.AccountType, account);
                }
                else
                {
                    accounts[account.AccountType] = account;
                }
                fbAgent.OnFetchUserDataSuccess += OnGetUserDataSuccess;
                GetFaceBookUserData();
            }
            else
            {
                var account = GetAccountInfo();
                CacheAccount(account);
            }
        }
        else if (success && (accountAgent.AccountType == IxnelixAccountType.FPAccountTypeGooglePlus || accountAgent.AccountType == IxnelixAccountType.FPAccountTypeGameCenter || accountAgent.AccountType == IxnelixAccountType.FPAccountTypeVK || accountAgent.AccountType == IxnelixAccountType.FPAccountTypeWechat))
        {
            var account = GetAccountInfo();
            CacheAccount(account);
        }

        if (this.OnInitCompleteCallBack != null)
        {
            OnInitCompleteCallBack(success);
        }
    }

    public void Dispose()
    {

    }
    /// <summary>
    /// 当游戏真正就绪时才调用此接口，检查当前的账户绑定情况
    /// 检测类型
    /// </summary>
    public void CheckAccountType()
    {
        // Applies only when the current login is a bindable social type. The binding is sent to
        // the server unless the dictionary already holds an entry for that type marked IsSyn: a
        // missing entry or an unsynced one leads to SaveCurrentAccount. Express and email logins
        // are left alone.
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsU8Define() || CustomDefine.IsHeroDefine())
        {
            return;
        }
        if (Application.isEditor)
        {
            return;
        }
        if (accountAgent == null)
        {
            D.error("[Account] accountAgent is not init!");
            return;
        }

        if (CanBindType())
        {   
            if (IsBind(accountAgent.AccountType))
            {
                AccountInfo account = accounts[accountAgent.AccountType];
                if (!account.IsSyn)
                {
                    SaveCurrentAccount();
                }
            }
            else
            {
                if (!IsBind(accountAgent.AccountType))
                {
                    SaveCurrentAccount();
                }

            }
        }
    }

    /// <summary>
    /// The same five types that SaveCurrentAccount handles; keep both lists in step.
    /// </summary>
    private bool CanBindType()
    {
        return accountAgent.AccountType == IxnelixAccountType.FPAccountTypeGooglePlus
            || accountAgent.AccountType == IxnelixAccountType.FPAccountTypeFacebook
            || accountAgent.AccountType == IxnelixAccountType.FPAccountTypeGameCenter
            || accountAgent.AccountType == IxnelixAccountType.FPAccountTypeVK
            || accountAgent.AccountType == IxnelixAccountType.FPAccountTypeWechat;
    }

    public long KingdomID { get; set; }

    /// <summary>
    /// After an SDK account switch, this sends player:unSubTopics and marks a deep restart so the
    /// new account is loaded. U8 and Hero builds ignore the event.
    /// </summary>
    void OnSwitchAccount()
    {
        if (CustomDefine.IsU8Define() || CustomDefine.IsHeroDefine())
        {
            return;
        }
        RequestManager.inst.SendRequest("player:unSubTopics", null, null);
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
        LoginErrDialog.LoginErrLog("Call MarkRestartGame");
    }


    /// <summary>
    /// The toast is chosen before SaveCurrentAccount updates the dictionary, so an existing entry
    /// for the type means the bind replaced an earlier one. Nothing is stored while the engine is
    /// not ready or the agent is missing.
    /// </summary>
    void OnBindAccountCallBack(bool success)
    {
        if (!GameEngine.IsReady())
        {
            D.error("[Account] GameEngine is not ready!");
            return;
        }

        if (accountAgent == null)
        {
            D.error("[Account] accountAgent is not init!");
            return;
        }

        if (success)
        {

            string tip = "toast_account_bind_success";
            if (IsBind(accountAgent.AccountType))
            {
                tip = "toast_account_switch_binding_success";
            }
            string con = I2.Loc.ScriptLocalization.Get(tip);
            if (UI.UIManager.inst != null)
            {
                if (UI.UIManager.inst.toast != null)
                {
                    UI.UIManager.inst.toast.Show(con);
                }
            }
        }

        

        if (success)
        {
            SaveCurrentAccount();
        } 
    }

    /// <summary>
    /// 存储当前的账户信息
    /// </summary>
    void SaveCurrentAccount()
    {
        // Binds the current login on the server. Google, Game Center, VK and WeChat are cached,
        // marked synced and sent at once. Facebook first gets a placeholder entry and a user-data
        // fetch, and OnGetUserDataSuccess sends the bind request once it sees needToBind. Other
        // types do nothing.
        if (this.accountAgent == null)
        {
            D.error("[Account] accountAgent is not init!");
            return;
        }

        AccountInfo account = null;

        switch (accountAgent.AccountType)
        {
            case IxnelixAccountType.FPAccountTypeVK:
            case IxnelixAccountType.FPAccountTypeWechat:
            case IxnelixAccountType.FPAccountTypeGooglePlus:
            case IxnelixAccountType.FPAccountTypeGameCenter:

                account = GetAccountInfo();
                account.IsSyn = true;
                CacheAccount(account);

                RequestManager.inst.SendRequest("player:bindAccount", Utils.Hash("account_name", account.AccountID, "account_type", account.Type), null);
                if (OnBindAccountSuccess != null)
                {
                    this.OnBindAccountSuccess();
                }
                break;
            case IxnelixAccountType.FPAccountTypeFacebook:
                needToBind = true;

                account = new AccountInfo();
                account.AccountType = IxnelixAccountType.FPAccountTypeFacebook;

                if (!accounts.ContainsKey(account.AccountType))
                {
                    accounts.Add(account.AccountType, account);
                }
                else
                {
                    accounts[account.AccountType] = account;
                }
                // Subscribed before the fetch starts, so an early answer is not missed; the
                // handler unsubscribes itself.
                fbAgent.OnFetchUserDataSuccess += OnGetUserDataSuccess;
                GetFaceBookUserData();
                break;
        }
    }


    /// <summary>
    /// Snapshot of the agent's current login. Type is the server string from GetNormalType, which
    /// is empty for types that have none, such as express.
    /// </summary>
    AccountInfo GetAccountInfo()
    {
        AccountInfo account = new AccountInfo()
        {
            AccountID = accountAgent.SNS,
            AccountEmail = accountAgent.Email,
            AccountName = accountAgent.SNSName,
            AccountType = accountAgent.AccountType,
            Type = GetNormalType(accountAgent.AccountType)
        };
        return account;
    }

    /// <summary>
    /// Falls back to localized text when the type is not bound or its name is empty. This happens,
    /// for example, with an entry added from server data on a device that never cached the name.
    /// </summary>
    public string GetAccountName(IxnelixAccountType AccountType)
    {
        string ret = I2.Loc.ScriptLocalization.Get("account_bound_no_access_user_info");

        if (accounts.ContainsKey(AccountType))
        {
            AccountInfo account = accounts[AccountType];
            if (!string.IsNullOrEmpty(account.AccountName))
            {
                ret = account.AccountName;
            }
        }
        return ret;
    }
    /// <summary>
    /// Unlisted types, including express and unknown, give an empty string, which then becomes the
    /// prefix of the PlayerPrefs keys.
    /// </summary>
    string GetNormalType(IxnelixAccountType AccountType)
    {
        string ret = string.Empty;
        switch (AccountType)
        {
            case IxnelixAccountType.FPAccountTypeFacebook:
                ret = ACCOUNT_TYPE_FACEBOOK;
                break;
            case IxnelixAccountType.FPAccountTypeGooglePlus:
                ret = ACCOUNT_TYPE_GOOGLE_PLUS;
                break;
            case IxnelixAccountType.FPAccountTypeEmail:
                ret = ACCOUNT_TYPE_EMAIL;
                break;
            case IxnelixAccountType.FPAccountTypeGameCenter:
                ret = ACCOUNT_TYPE_GAME_CENTER;
                break;
            case IxnelixAccountType.FPAccountTypeVK:
                ret = ACCOUNT_TYPE_VK;
                break;
            case IxnelixAccountType.FPAccountTypeWechat:
                ret = ACCOUNT_TYPE_WE_CHAT;
                break;
        }
        return ret;
    }
    /// <summary>
    /// Set by SaveCurrentAccount and cleared by OnAccountInstallFinish and OnGetUserDataSuccess. It
    /// decides whether the Facebook data fetch ends in a server bind.
    /// </summary>
    bool needToBind = false;
    bool _delayShow = false;
    /// <summary>
    /// While true, ShowBindPop opens nothing.
    /// </summary>
    public bool DelayShowBind
    {
        set { _delayShow = value; }
        get { return _delayShow; }
    }
    bool _isShowCertifying  = false;    //服务器控制，默认关闭
    /// <summary>
    /// Opens the bind prompt only on device builds of channels that support binding, when the
    /// dictionary is empty and the prompt is not delayed.
    /// </summary>
    public void ShowBindPop()
    {
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsU8Define() || CustomDefine.IsHeroDefine())
        {
            return;
        }
        if (!Application.isEditor && IsNotBindAccount)
        {
            if (!DelayShowBind)
            {
                UI.UIManager.inst.OpenPopup("BindAccountPopup", null);
            }
        }
    }

    /// <summary>
    /// 上传用户信息到服务端
    /// </summary>
    public void LogUserInfo()
    {
        // Fires loader requests whose answers arrive later in GetLevel and GetIdentity; GetLevel
        // then passes the payment level on to the SDK. UserIdentity:isRequired is requested for
        // every build at the end.
        RequestManager.inst.SendLoader("Player:getPaymentLevel",
            Utils.Hash("uid", PlayerData.inst.uid),
            GetLevel, true);

        if (CanShowWechat())
        {
            RequestManager.inst.SendLoader("UserIdentity:isRequired",
                null,
                GetIdentity,//获取实名认证标志
                true);
        }

        // player:patch goes out once each time NeedPathCheck is set. The flag is cleared without
        // waiting for the answer.
        if (NeedPathCheck)
        {
            RequestManager.inst.SendLoader("player:patch", null, null);
            NeedPathCheck = false;
        }

        // The push token is sent only once the SDK agent holds one.
        if(sdkAgent != null && !string.IsNullOrEmpty(sdkAgent.PushToken))
        {
            RequestManager.inst.SendLoader("Player:setPushToken", 
            Utils.Hash("push_token", sdkAgent.PushToken),null);
        }

        RequestManager.inst.SendLoader("UserIdentity:isRequired",
            null,
            GetIdentity,
            true);
    }

    /// <summary>
    /// A failed request or a result that is not a table leaves _isVerification unchanged. Otherwise
    /// a missing or null "required" counts as "0". Only the exact string "0" means no check is
    /// needed, so "1" or any other value sets the flag false and lets CanShowVerification proceed.
    /// </summary>
    private void GetIdentity(bool success, object result)
    {
        string identity = "0";
        if (success)
        {
            Hashtable ht = result as Hashtable;
            if (ht != null)
            {
                if (ht.ContainsKey("required") && ht["required"] != null)
                {
                    identity = ht["required"].ToString();//0是不需要，1是需要
                }
                _isVerification = identity == "0" ? true : false;
            }
        }
    }

    /// <summary>
    /// Payment level as a string. It is reset to "0" before each answer is read, and GetUserInfo
    /// reports it as vip.
    /// </summary>
    string _vipLev = "0";
    /// <summary>
    /// Reports the city location's K value, uid, user name, stronghold level, payment level and
    /// paid flag to the SDK. In the editor it only records the level.
    /// </summary>
    private void GetLevel(bool success, object result)
    {
        _vipLev = "0";
        if (success)
        {
            Hashtable ht = result as Hashtable;
            if (ht != null)
            {
                if (ht.ContainsKey("level") && ht["level"] != null)
                {
                    _vipLev = ht["level"].ToString();
                }
            }
        }
       
        if (Application.isEditor)
            return ;

        DB.UserData userData =  DB.DBManager.inst.DB_User.Get(PlayerData.inst.hostPlayer.uid);
        var sdk = Ixnelix.IxnelixSdk.Instance;

        Coordinate position = PlayerData.inst.playerCityData.cityLocation;
        sdk.LogUserInfoUpdate(position.K.ToString(), PlayerData.inst.hostPlayer.uid.ToString(), userData != null ? userData.userName : string.Empty, CityManager.inst.mStronghold.mLevel.ToString(), _vipLev, PaymentManager.Instance.IsPaidUser, null);
    }

    /// <summary>
    /// Builds role data. roleId is the IxnelixID, which is empty before login. serverId and
    /// serverName both hold the city location's K value, and both are empty when hero or user data
    /// is missing.
    /// </summary>
    public Dictionary<string, string> GetUserInfo()
    {
        var dict = new Dictionary<string, string>();
        var heroData = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.hostPlayer.uid);
        DB.UserData userData = DB.DBManager.inst.DB_User.Get(PlayerData.inst.hostPlayer.uid);
        dict.Add("roleId", IxnelixID);
        dict.Add("roleName", userData != null ? userData.userName : string.Empty);
        dict.Add("vip", _vipLev);
        dict.Add("roleLevel", CityManager.inst.mStronghold.mLevel.ToString());
        if (heroData != null && userData != null)
        {
            Coordinate position = PlayerData.inst.playerCityData.cityLocation;
            dict.Add("serverId", position.K.ToString());
            dict.Add("serverName", position.K.ToString());
        }
        else
        {
            dict.Add("serverId", string.Empty);
            dict.Add("serverName", string.Empty);
        }
        
        return dict;
    }
    /// <summary>
    /// Returns the level to prompt at, or 0. The result is 0 once the is_commented stat has a
    /// positive count, when the stronghold level is not listed, or when PlayerPrefsEx already holds
    /// a positive recommend_&lt;level&gt; value for this uid. Example: level 16, no comment stat,
    /// recommend_16 unset → 16.
    /// </summary>
    int IsCanRecommend
    {
        get 
        {
            int reVal = 0;
            DB.StatsData data = DB.DBManager.inst.DB_Stats.Get("is_commented");
            if (data != null && data.count > 0)
            {
                return reVal;
            }
            for (int i = 0; i < recommendLevels.Length; i++)
            {
                if (PlayerData.inst.CityData.mStronghold.mLevel == recommendLevels[i])
                {
                    reVal = recommendLevels[i];
                    break;
                }
            }
            if (reVal > 0)
            {
                int ischeck = PlayerPrefsEx.GetIntByUid("recommend_" + reVal, 0);
                if (ischeck > 0)
                {
                    reVal = 0;
                }
            }
            return reVal;
        }
    }

    /// <summary>
    /// Non-special channels and T2T3 or MJ1 builds always allow the feature. Other special channels
    /// defer to the more-game config's CanRecommend.
    /// </summary>
    protected bool ShouleShowRecommendFeature
    {
        get
        {
            if (!CustomDefine.IsSpecialChannel() || CustomDefine.IsT2T3Define() || CustomDefine.IsMJ1Define())
            {
                return true;
            }
            return ConfigManager.inst.DB_MoreGame.CanRecommend();
        }
    }

    /// <summary>
    /// Gates are checked in order: engine ready, city mode, channel allowed, show_review_game
    /// switch on, and a nonzero level from IsCanRecommend. It then logs an auto_show_review BI
    /// event with the level and queues the rating popup with auto set.
    /// </summary>
    public void ShowRecommendReview()
    {
        if (!GameEngine.IsReady())
        {
            return;
        }
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
        {
            return;
        }
        bool canshow = ShouleShowRecommendFeature;
        if (!canshow)
        {
            return;
        }
        if (!SwitchManager.Instance.GetSwitch("show_review_game"))
        {
            return;
        }

        int level = IsCanRecommend;
        if (level > 0)
        {
            BIStep click = new BIStep();
            click.value = level.ToString();
            click.key = "level";
            BIDataFormat badgeformat = new BIDataFormat();
            badgeformat.d_c1 = click;
            string s = Utils.Object2Json(badgeformat);
            NetWorkDetector.Instance.PushBI("auto_show_review", s);
            RecommendV2PopUp.Parameter p = new RecommendV2PopUp.Parameter();
            p.level = level;
            p.auto = true;
            UI.UIManager.inst.priorityPopupQueue.OpenPopup("PlatformRateEntarncePopup", p);
        }
    }
    /// <summary>
    /// Key/value pair serialized by Utils.Object2Json into BI payloads. key defaults to
    /// loading_step unless overwritten, as both uses in this class do.
    /// </summary>
    public class BIStep
    {
        public string value;
        public string key = "loading_step";
    }
    /// <summary>
    /// BI payload with three slots. This class fills only d_c1 and leaves d_c2 and d_c3 unset.
    /// </summary>
    public class BIDataFormat
    {
        public BIStep d_c1;
        public BIStep d_c2;
        public BIStep d_c3;
    }


    /// <summary>
    /// 强制退出，清除缓存,opensessin
    /// </summary>
    public void LogoutNow()
    { 
        // Editor calls do nothing, and this needs accountAgent set. OnLogoutFinish is attached
        // before the SDK logout and OnLogoutDelegate after it. Each handler removes itself, and
        // OnLogoutDelegate marks a deep restart.
        if (!Application.isEditor)
        {
            if(!NetWorkDetector.Instance.IsReadyRestart())
                NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.Logout_Start, "logout", "LogOut Start");
            accountAgent.OnLogoutDelegate += OnLogoutFinish;
            IxnelixAccount.Instance.Logout();
            accountAgent.OnLogoutDelegate += OnLogoutDelegate;
        }
    }
    void OnLogoutFinish()
    {
        if (!NetWorkDetector.Instance.IsReadyRestart())
            NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.Logout_Finish, "logout", "LogOut Finish");
        accountAgent.OnLogoutDelegate -= OnLogoutFinish;
    }
    void OnLogoutDelegate()
    {
        accountAgent.OnLogoutDelegate -= OnLogoutDelegate;
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }
    /// <summary>
    /// Removing before adding keeps exactly one OnLoginErrorHandler subscription, however often
    /// this runs, because removing an absent handler does nothing.
    /// </summary>
    void Logout()
    {
        accountAgent.OnLoginAccountFail -= OnLoginErrorHandler;
        accountAgent.OnLoginAccountFail += OnLoginErrorHandler;
        Ixnelix.IxnelixAccount.Instance.Logout();
    }
    #region 登录
    /// <summary>
    /// One-shot: removes itself, then starts a fresh login through Login().
    /// </summary>
    void OnLoginErrorHandler(string errorMessage)
    {
        accountAgent.OnLoginAccountFail -= OnLoginErrorHandler;
        Login();
    }

    /// <summary>
    /// U8 re-points the init callback to OnAccountInstallFinish and runs the U8 login. Other
    /// channels start an express login only when no session exists, so a logged-in player is left
    /// as is.
    /// </summary>
    public void Login()
    { 
        switch (CustomDefine.Channel)
        {
            case CustomDefine.ChannelEnum.U8:
                if (accountAgent != null)
                {
                    accountAgent.OnInitCompleteCallBack = this.OnAccountInstallFinish;
                }
                LoginU8();
                break;
            default:
                if (!accountAgent.IsLoggedIn)
                {
                    Login(IxnelixAccountType.FPAccountTypeExpress);
                }
                break;
        }
    }

    /// <summary>
    /// Records the start time, then either starts an express login or, when a session is already
    /// open, completes initialization at once.
    /// </summary>
    void LoginAccount()
    {
        time = Time.time;
        if (!accountAgent.IsLoggedIn)
        {
            Login(IxnelixAccountType.FPAccountTypeExpress);
        }
        else
        {
            if (accountAgent != null && accountAgent.IsLoggedIn)
            {
                OnAccountInstallFinish(true);
                return;
            }
        }
    }

    public void Login(IxnelixAccountType type)
    {
        Ixnelix.IxnelixAccount.Instance.Login(type);
    }
    /// <summary>
    /// Switching from Game Center to Game Center, or from WeChat to WeChat, asks for confirmation
    /// and switches only from the confirm callback. Every other combination switches at once. The
    /// agent's switch event then reaches OnSwitchAccount, which restarts the game.
    /// </summary>
    public void SwitchAccount(IxnelixAccountType type)
    {
        if (Application.isEditor)
            return;

        if (type == IxnelixAccountType.FPAccountTypeGameCenter
            && accountAgent.AccountType == IxnelixAccountType.FPAccountTypeGameCenter)
        {
            string tip = string.Empty;
            if (string.IsNullOrEmpty(tip))
            {
                tip = I2.Loc.ScriptLocalization.Get("account_warning_title");
            }

            string description = I2.Loc.ScriptLocalization.Get("account_gamecenter_switch_account_description");
            string confirm = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
            string cancel = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
            UI.UIManager.inst.ShowConfirmationBox(tip, description, confirm, cancel,
                ChooseConfirmationBox.ButtonState.OK_CENTER,
               () =>
               {
                   Ixnelix.IxnelixAccount.Instance.SwitchAccount(type);
               });
        }
        else if (type == IxnelixAccountType.FPAccountTypeWechat
            && accountAgent.AccountType == IxnelixAccountType.FPAccountTypeWechat)
        {
            string tip = string.Empty;
            if (string.IsNullOrEmpty(tip))
            {
                tip = I2.Loc.ScriptLocalization.Get("account_warning_title");
            }

            string description = I2.Loc.ScriptLocalization.Get("account_wechat_switch_account_description");
            string confirm = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
            string cancel = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
            UI.UIManager.inst.ShowConfirmationBox(tip, description, confirm, cancel,
                ChooseConfirmationBox.ButtonState.OK_CENTER,
               () =>
               {
                   Ixnelix.IxnelixAccount.Instance.SwitchAccount(type);
               });
        }
        else
        {
            Ixnelix.IxnelixAccount.Instance.SwitchAccount(type);
        }
    }

    /// <summary>
    /// Logout also arms OnLoginErrorHandler, so a failed email login falls back to Login(),
    /// alongside OnFirstLoginFail.
    /// </summary>
    public void Login(string email, string password)
    {
        if (Application.isEditor)
            return;
        Logout();
        IxnelixAccount.Instance.LoginWithEmail(email, password);
    }
    public void Signup(string email, string password)
    {
        Logout();
    }
    /// <summary>
    /// Logs out, then asks the SDK for a new express account. A login failure again falls back
    /// through OnLoginErrorHandler.
    /// </summary>
    public void Signup()
    {
        Logout();
        IxnelixAccount.Instance.CreateNewExpressAccount();
    }

    void OnLogoutHandler()
    {
        IxnelixAccount.Instance.CreateNewExpressAccount();
    }
    #endregion

    /// <summary>
    /// Records the type in unBindType so OnUnBindAccountSuccessDelegate knows which entry to drop.
    /// The type must be in accounts, since the indexer throws KeyNotFoundException for a missing
    /// key. Only one pending unbind is tracked, so a second call before the answer overwrites
    /// unBindType.
    /// </summary>
    public void UnBindAccount(IxnelixAccountType type)
    {
        if (Application.isEditor)
            return;

        AccountInfo account = accounts[type];

        if (account != null)
        {
            unBindType = type;
            IxnelixAccount.Instance.UnbindAccount(type, account.AccountID);
        }
    }

    IxnelixAccountType unBindType = IxnelixAccountType.FPAccountTypeUnknown;


    public void ForgotPW(string email)
    {
        if (Application.isEditor)
            return;
        IxnelixAccount.Instance.ResetPassword(email);
    }

    /// <summary>
    /// The result comes back through OnBindAccountCallBack or OnBindAccountFail.
    /// </summary>
    public void BindAccount(IxnelixAccountType type)
    {
        if (Application.isEditor)
            return;
        IxnelixAccount.Instance.BindAccount(type);
    }

    public string AccountEmail
    {
        get
        {
            return accountAgent.Email;
        }
    }
    /// <summary>
    /// The first read loads the stored id, or creates one from the device id and saves it. Later
    /// reads reuse the cached value until ChangeAccount replaces it.
    /// </summary>
    public string AccountId
	{
		get
		{
			if (string.IsNullOrEmpty(_accountId))
			{
				GetAccount();
			}
			return _accountId;
		}
	}

    /// <summary>
    /// Any entry counts, including a Facebook placeholder whose data is still being fetched.
    /// </summary>
    public bool IsNotBindAccount
    {
        get { return accounts.Count <= 0; }
    }
    public bool IsBind(IxnelixAccountType type)
    {
        return accounts.ContainsKey(type);
    }

    public bool HadBindInfo()
    {
        return accounts.Count > 0;
    }
    /// <summary>
    /// True only when exactly one account is bound. The unlock define and LockReplaceAccount both
    /// turn the rule off. type must be bound, because the indexer throws for a missing key.
    /// </summary>
    public bool IsLastBind(IxnelixAccountType type)
    {
		if (CustomDefine.IsAccountUnbindUnLock() || ReplaceLock())
		{
			return false;
		}

        AccountInfo account = accounts[type];
        if (accounts.Count == 1)
        {
            return true;
        }
        return false;
    }
    public string GetTypeName(IxnelixAccountType type)
    {
        switch (type)
        {
            case IxnelixAccountType.FPAccountTypeFacebook:
                return I2.Loc.ScriptLocalization.Get("account_facebook");
            case IxnelixAccountType.FPAccountTypeGameCenter:
                return I2.Loc.ScriptLocalization.Get("account_gamecenter");
            case IxnelixAccountType.FPAccountTypeVK:
                return I2.Loc.ScriptLocalization.Get("account_vk");
            case IxnelixAccountType.FPAccountTypeGooglePlus:
                return I2.Loc.ScriptLocalization.Get("account_googleplay");
            case IxnelixAccountType.FPAccountTypeWechat:
                return I2.Loc.ScriptLocalization.Get("account_wechat");
        }
        return string.Empty;
    }

    /// <summary>
    /// Facebook, Google and WeChat append a suffix to the base name, giving for example
    /// icon_accout_facebook. VK and Game Center use whole names with a different stem, and any
    /// other type gets the base name.
    /// </summary>
    public string GetIcon(IxnelixAccountType type)
    {
        string icon = "icon_accout";
        switch (type)
        {
            case IxnelixAccountType.FPAccountTypeFacebook:
                icon += "_facebook";
                break;
            case IxnelixAccountType.FPAccountTypeVK:

                icon = "icon_account_vk";
                break;
            case IxnelixAccountType.FPAccountTypeGooglePlus:
                icon += "_google";
                break;
            case IxnelixAccountType.FPAccountTypeGameCenter:
                icon = "icon_account_game_center";
                break;
            case IxnelixAccountType.FPAccountTypeWechat:
                icon += "_wechat";
                break;

        }
        return icon;
    }

    /// <summary>
    /// Uses the device id as the local account id.
    /// </summary>
    public string CreateAccount()
    {
        return NativeManager.inst.DeviceId;
    }

    /// <summary>
    /// Persists the new id before marking a deep restart, so the value is already saved when the
    /// restart happens.
    /// </summary>
    public void ChangeAccount(string accountId)
    {
        _accountId = accountId;
        SaveAccount();
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }

    /// <summary>
    /// Writes the id and flushes the prefs at once.
    /// </summary>
    public void SaveAccount()
    {
        PlayerPrefsEx.SetString(AccountKey, _accountId);
        PlayerPrefsEx.Save();
    }

    /// <summary>
    /// A stored key wins even when its value is empty; only a missing key creates and saves a new
    /// id.
    /// </summary>
    public void GetAccount()
    {
        if (PlayerPrefsEx.HasKey(AccountKey))
        {
            _accountId = PlayerPrefsEx.GetString(AccountKey);
        }
        else
        {
            _accountId = CreateAccount();
            SaveAccount();
        }
    }

    #region 新引导时期代码
    /// <summary>
    /// One-shot: detaches itself and the splash start handler and hides the button. It then hands
    /// the U8 app id, user id and token to LoginWithU8.
    /// </summary>
    void OnLoginU8CallBack()
    {
        U8Warpper.Instance.OnLoginSuc -= OnLoginU8CallBack;
        UI.UIManager.inst.splashScreen.onStartGameClickedCallback -= this.OnStartGameClick;
        UI.UIManager.inst.splashScreen.HideStartGameBtn();

        string appid = U8Warpper.Instance.GetAppId() + string.Empty;
        string uid = U8Warpper.Instance.UserData.userID;
        string token = U8Warpper.Instance.UserData.token;

        IxnelixAccount.Instance.LoginWithU8(appid, uid, token);
    }

    #endregion


    /// <summary>
    /// Retries the U8 login when the splash start button is pressed; other channels ignore the
    /// click.
    /// </summary>
    void OnStartGameClick()
    {
        switch (CustomDefine.Channel)
        {
            case CustomDefine.ChannelEnum.U8:
                LoginU8();
                break;
        }
    }

	/// <summary>
	/// Does nothing outside U8 builds. The remove-then-add pairs keep one subscription each, so
	/// repeated attempts from the start button do not stack handlers. The button stays visible
	/// until OnLoginU8CallBack hides it.
	/// </summary>
	private void LoginU8()
	{

		if (CustomDefine.IsU8Define())
		{
            UI.UIManager.inst.splashScreen.onStartGameClickedCallback -= this.OnStartGameClick;
            UI.UIManager.inst.splashScreen.onStartGameClickedCallback += this.OnStartGameClick;
			U8Warpper.Instance.OnLoginSuc -= OnLoginU8CallBack;
			U8Warpper.Instance.OnLoginSuc += OnLoginU8CallBack;
			U8Warpper.Instance.Login();
			UI.UIManager.inst.splashScreen.ShowStartGameBtn();
		}
	}

    public bool IsShowCertifying {
        get { return _isShowCertifying; }
    }
    public bool NeedToShowCertifying()
    {
        return _isShowCertifying;
    }
    /// <summary>
    /// Clears the flag, so ShowCertifying opens nothing until SetCertifyingRequired enables it
    /// again.
    /// </summary>
    public void LockShowCertifyingFlag()
    {
        _isShowCertifying = false;
    }
    /// <summary>
    /// Only "1", after trimming, enables the popup. value must not be null, because Trim is called
    /// on it.
    /// </summary>
    public void SetCertifyingRequired(string value) 
    {
        value = value.Trim();
        _isShowCertifying = value == "1" ? true : false;
    }

    /// <summary>
    /// ixnelix 要求，半强制弹出，推进点错误，登录错误等情况下不显示
    /// </summary>
    public void ShowCertifying()
    {
        if (_isShowCertifying)
        {
            UI.UIManager.inst.OpenPopup("VerificationPopup", null);
        }
    }

    /// <summary>
    /// With a callback it uses SendRequest and reports the raw result after decoding; without one
    /// it uses SendLoader and only decodes. In both cases a failed request leaves the dictionary
    /// unchanged.
    /// </summary>
    public void SyncAccountBindData(System.Action<bool, object> callback = null)
    {
        if (null != callback)
        {
            RequestManager.inst.SendRequest("player:syncAccounts", null, (bool ret, object data) =>
            {
                if (ret)
                {
                    DecodeAccountBindData(data);
                }
                callback(ret, data);
            });
        }
        else
        {
            RequestManager.inst.SendLoader("player:syncAccounts", null, (bool ret, object data) =>
            {
                if (ret)
                {
                    DecodeAccountBindData(data);
                }
            });
        }
    }

    /// <summary>
    /// Replaces all bindings with the server's list, read from slots 1 to 5 as account_name_N,
    /// account_type_N and account_mtime_N. A slot needs both a name and a type. A missing or
    /// unparsable mtime becomes 0, since Hashtable returns null for absent keys and a failed
    /// TryParse sets 0. Example: account_name_2="abc" and account_type_2="vk" with no mtime add a
    /// VK entry with CTime 0. In the editor AddAccount skips every slot, so the dictionary ends
    /// empty.
    /// </summary>
    void DecodeAccountBindData( object data)
    {
        AccountManager.Instance.ClearAccounts();
        Hashtable ht = data as Hashtable;
        if (null != ht)
        {
            for (int i = 0; i < 5; i++)
            {
                string name_key    = "account_name_" + (i + 1);
                string type_key    = "account_type_" + (i + 1);
                string mtime_key    = "account_mtime_" + (i + 1);
                if (ht.ContainsKey(name_key) && ht[name_key] != null && ht.ContainsKey(type_key) && ht[type_key] != null)
                {
                    string accountName = ht[name_key].ToString();
                    string accountType = ht[type_key].ToString();
                    int accountMTime = 0;
                    if (ht[mtime_key] != null)
                    {
                        string number = ht[mtime_key].ToString();
                        int.TryParse(number, out accountMTime);
                    }
                    AccountManager.Instance.AddAccount(accountName, accountType, accountMTime);
                }
            }
        }
    }
        
    #endregion
}
