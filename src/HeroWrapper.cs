/*
 * Abstract MonoBehaviour singleton that holds the login and init state for a channel SDK and
 * declares the operations a platform subclass implements. Instance reuses an existing component or
 * creates a HeroAndroidWrapper on a new object, which Start keeps across scene loads. The public
 * On… callbacks update that state. Login and account switch parse the user JSON; logout and
 * account switch unsubscribe topics and mark a deep restart. Pay results are forwarded to
 * HeroIapAndroid, which broadcasts them to the game. HeroRoleInfo snapshots the current player for
 * calls such as Pay and EnterGame.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class HeroWrapper : MonoBehaviour {

    #region 登录、支付等所需的数据结构

    public class HeroUserInfo
    {
        public string heroUserId;
        public string heroUserName;
        public string token;
    }

    public class HeroRoleInfo
    {
        public string userId;       // 用户id
        public string userName;     // 角色名称
        public string kingdomId;        // 王国id
        public string kingdomName;      // 王国名称
        public string userLevel;        // 角色等级
        public string vipLevel;     // vip等级
        public string userCreateTime;   // 用户创建时间
        public string userPower;        // 玩家战力
        public string allianceId;       // 联盟id
        public string allianceName;     // 联盟名称

        /// <summary>
        /// Fields stay null when player or alliance data is missing. userLevel falls back to "1"
        /// without a stronghold, vipLevel stays null when no VIP level matches the points, and
        /// kingdomName is built from the world id, so 12 gives "王国：12".
        /// </summary>
        public HeroRoleInfo() {

            DB.UserData data = PlayerData.inst.userData;
            if (data != null){
                userId = data.uid.ToString ();
				userName = data.userName;
				kingdomId = data.world_id.ToString();
                kingdomName = String.Format("王国：{0}", kingdomId);
                if (CityManager.inst.mStronghold != null) {
                    userLevel = CityManager.inst.mStronghold.mLevel.ToString ();
                }
                else {
                    userLevel = "1";
                }
				VIP_Level_Info vipInfo = ConfigManager.inst.DB_VIP_Level.VIPInfoForPoints ((int)data.vipPoint);
				if (vipInfo != null) {
					vipLevel = vipInfo.Level.ToString();
				}
				userCreateTime = data.CTime.ToString();
				userPower = data.power.ToString();
			}

			DB.AllianceData allianceData = PlayerData.inst.allianceData;
			if (allianceData != null) {
				allianceId = allianceData.allianceId.ToString();
				allianceName = allianceData.allianceName;
			}
		}
	}

	#endregion

	#region 订单信息结构
	/// <summary>
	/// HeroIapAndroid fills this and passes it to Pay after the payment server returns an order.
	/// </summary>
	public class HeroOrderInfo
	{
		public string orderId;
		public string productId;
		public string extraParam;
	}
	#endregion



    #region 变量

    /// <summary>
    /// ParseHeroUserInfo sets this on login and on account switch, and nothing in this class clears
    /// it on logout.
    /// </summary>
    private HeroUserInfo _userInfo;

    private bool _isNewUser = false;

    private bool _isLogin = false;

    private bool _isInit = false;

    #endregion

    #region 抽象方法

    public abstract void Init();
    
    public abstract void Login();

    public abstract void SwitchAccount();

    public abstract void Logout();

	public abstract void Pay(HeroOrderInfo heroOrderInfo, HeroRoleInfo heroRoleInfo);

	public abstract void EnterGame(HeroRoleInfo heroRoleInfo);
    
    public abstract void CreateNewRole(HeroRoleInfo heroRoleInfo);
    
    public abstract void RoleLevelUp(HeroRoleInfo heroRoleInfo);

    public abstract void Exit();

    public abstract bool IsChannelHasExitDialog();

    public abstract string GetChannelName();

	public abstract int GetChannelId();

    #endregion

    #region 属性

    public HeroUserInfo UserInfo
    {
        get
        {
            return _userInfo;
        }
    }

    public bool IsNewUser
    {
        get
        {
            return _isNewUser;
        }

        set
        {
            _isNewUser = value;
        }
    }

    public bool IsUserInfoValid
    {
        get
        {
            // The info is valid only when a user was parsed and it carried a non-empty hero_uid.
            if (_userInfo != null && !String.IsNullOrEmpty(_userInfo.heroUserId))
            {
                return true;
            }

            return false;
        }
    }

    public bool IsLogin {
        get {
            return _isLogin;
        }
    }

    public bool IsInit {
        get {
            return _isInit;
        }
    }

    #endregion
     
    #region 公共方法

    public static HeroWrapper Instance
    {
        get
        {
            if (_instance == null)
            {

                // An existing component of any subclass in the scene is reused before a new one is
                // created.
                _instance = FindObjectOfType(typeof(HeroWrapper)) as HeroWrapper;

                //如果没有，则生成一个HeroWrapper单例  
                if (_instance == null)
                {
                    GameObject container = new GameObject("HeroWrapper");
                    // The concrete HeroAndroidWrapper subclass is added, because the base class is
                    // abstract.
                    _instance = container.AddComponent<HeroAndroidWrapper>();
                }
            }
            return _instance;
        }
    }

    // Use this for initialization  
    void Start()
    {
        //防止销毁  
        DontDestroyOnLoad(gameObject);
    }

    //Callback methods

    public void OnInitSuccess()
    {
        _isInit = true;
    }

    public void OnInitFailed(){
        _isInit = false;
        // Each failure calls Init again right away, and nothing here limits the retries.
        Init ();
    }

    public void OnLoginSuccess(string jsonData)
    {
        // The user info is stored before the login flag is set and the handler runs, so the
        // handler sees the new user.
        _userInfo = ParseHeroUserInfo(jsonData);
        _isLogin = true;

        if (onLoginSuccess != null) {
            onLoginSuccess();
        }
    }

    public void OnPaySuccess(string jsonData)
    {
		// The payload is ignored, and the success message is built from the product that
		// HeroIapAndroid remembered.
		HeroIapAndroid.Instance.OnPaymentSuccess ();
    }

	public void OnPayFailed(){
		HeroIapAndroid.Instance.OnPaymentFailed ();
	}

    public void OnSwitchAccountSuccess(string jsonData)
    {
        // The login flag stays set, and only the user info changes before topics are dropped and a
        // deep restart is marked.
        _userInfo = ParseHeroUserInfo(jsonData);
        RequestManager.inst.SendRequest("player:unSubTopics", null, null, true);
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }

    public void OnLogoutSuccess()
    {
        _isLogin = false;
        // This is the same teardown as an account switch, run after the login flag is cleared.
        RequestManager.inst.SendRequest("player:unSubTopics", null, null, true);
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }

    public void OnExitSuccess()
    {
        GameEngine.Instance.QuitGame();
    }

    public void OnPayCancel()
    {
        // A cancel only hides the blocker. Unlike a failure, it sends no error message to the
        // payment target.
        UI.UIManager.inst.HideManualBlocker();
    }

    #endregion

    #region 私有方法

    protected HeroUserInfo ParseHeroUserInfo(string jsonData)
    {
        HeroUserInfo userInfo = new HeroUserInfo();
        // {"hero_uid":"42","token":"t"} gives heroUserId "42", token "t" and a null heroUserName.
        // JSON that does not parse returns an empty object.
        object jsonObj = MiniJSON.Json.Deserialize(jsonData);
        if (jsonObj != null)
        {
            var dataMap = jsonObj as System.Collections.Generic.Dictionary<string, object>;
            if (dataMap.ContainsKey("hero_uid"))
            {
                userInfo.heroUserId = dataMap["hero_uid"].ToString();
            }
            if (dataMap.ContainsKey("hero_name"))
            {
                userInfo.heroUserName = dataMap["hero_name"].ToString();
            }
            if (dataMap.ContainsKey("token"))
            {
                userInfo.token = dataMap["token"].ToString();
            }
        }

        return userInfo;
    }

    public static void Log(string msg)
    {
        Debug.Log(String.Format("HeroSDK: {0}", msg));
    }

    #endregion



    /// <summary>
    /// The protected constructor means only subclasses can be instantiated.
    /// </summary>
    protected HeroWrapper() { }
    private static HeroWrapper _instance = null;
    /// <summary>
    /// This runs once per OnLoginSuccess, and only when something has subscribed.
    /// </summary>
    public System.Action onLoginSuccess;
}
