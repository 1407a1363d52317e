/*
 * Plain data classes for a settings tree: SettingConfigs holds base, runtime and compile-time
 * sections, and those point to per-SDK sections for payment, ReYun, Firebase, Adjust, RUM, U8 and
 * Android or iOS build options. Nested references start null unless assigned. The few methods
 * choose a per-platform value, Android versus every other platform, and fall back to an empty
 * string or empty list when a section is absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingConfigs
{
    /// <summary>
    /// Each section stays null until assigned, so readers must test it first, as GetReYunAppToken
    /// does for runtime.
    /// </summary>
    public SettingsBaseData baseData = null;
    public SettingsRuntimeData runtime = null;
    public SettingsCompileTimeData compileTime = null;

    /// <summary>
    /// Returns the Android or iOS token only when runtime, reYun and its isEnable flag all hold,
    /// else an empty string. When enabled, appToken must be set, since it is read here without the
    /// null check that GetAppToken makes; any platform other than Android, the editor included,
    /// gets the iOS value.
    /// </summary>
    public string GetReYunAppToken()
    {
        if (runtime != null && runtime.reYun != null && runtime.reYun.isEnable)
        {
            if (Application.platform == RuntimePlatform.Android)
                return runtime.reYun.appToken.android;
            else
                return runtime.reYun.appToken.ios;
        }
        return string.Empty;
    }
}
public class RumSubInfo
{
    public string rumAppKey = string.Empty;
    public string rumAppTag = string.Empty;
}
public class RUMConfig
{
    /// <summary>
    /// Always appends .prod to rumAppId, so "abc" becomes "abc.prod".
    /// </summary>
    public string AppId
    {
        get
        {
            string result = rumAppId + ".prod";
            return result;
        }
    }

    /// <summary>
    /// Uses production.rumAppTag when it has text, otherwise builds one from AppId: rumAppId "abc"
    /// with an empty tag gives "abc.prod.rum". production must be set before reading this.
    /// </summary>
    public string AppTag
    {
        get
        {
            string tag = production.rumAppTag;
            if (!string.IsNullOrEmpty(tag))
            {
                return tag;
            }
            return AppId + ".rum";
        }
    }

    /// <summary>
    /// Reads only the production key; sandbox is not consulted, and production must be non-null.
    /// </summary>
    public string AppKey
    {
        get
        {
            string key = production.rumAppKey;
            return key;
        }
    }
    public RumSubInfo sandbox;
    public RumSubInfo production;
    public string rumAppId = "YOUR_RUM_APP_ID";
    public string rumVersion = "1.0";
    public string logServerUrl = "https://logagent.example/log";
    public int threshold = 1;
    /// <summary>
    /// True when any of the three required values is null or empty; sandbox and production must
    /// themselves be set, as their fields are read without null checks.
    /// </summary>
    public bool IsEmpty()
    {
        if (string.IsNullOrEmpty(rumAppId) || string.IsNullOrEmpty(sandbox.rumAppKey) || string.IsNullOrEmpty(production.rumAppKey))
        {
            return true;
        }
        return false;
    }
}
public class SettingsBaseData
{
    public string bundleID = string.Empty;
    public string channel = string.Empty;
    public FacebookSettingData facebookSettings = null;
}

public class SettingsRuntimeData
{
    //sdk相关
    public string gameId = "YOUR_GAME_ID";
    public string gameKey = "YOUR_GAME_KEY";
    public string environment = "sandbox";
    public string rumTag = string.Empty;
    public string versionFlag = string.Empty;
    public bool resetSdkConfig = false;

    //社交支付相关
    public ChannelItem iapChannel;
    public string loadingImage = string.Empty;
    public string server = string.Empty;
    public ChannelItem severChannel = null;
    public ReYunSettingData reYun = null;
    public FirebaseSettingData firebase = null;
    public AdjustInfo adjust = null;
    public PaymentSettingData payment = null;
    public U8Setting u8 = null;
    public HeroSetting hero = null;
    public RUMConfig rum = null;
}

public class PaymentSettingData
{
    public IAPSettingBaseData wechat;
    public IAPSettingBaseData alipay;
    public Dictionary<string, string> appIds;
}

public class FirebaseSettingData
{
    public bool isEnable;
    public FirebaseSubModSettingData adMod;
}
public class FirebaseSubModSettingData
{
    public bool isEnable;
    public ChannelItem appIds;
}
public class IAPSettingBaseData
{
    public string sandbox;
    public string production;
}
public class SettingsCompileTimeData
{
    public WechatSettingData wechat = null;
    public AndroidSetting android = null;
    public IOSSetting ios = null;
    public string urlscheme = string.Empty;
    public string displayName = string.Empty;
    public string icons = string.Empty;
}

public class ReYunSettingData
{
    public bool isEnable;
    public ChannelItem appToken = null;

    /// <summary>
    /// Unlike SettingConfigs.GetReYunAppToken this ignores isEnable and only guards against a
    /// missing appToken, giving an empty string then.
    /// </summary>
    public string GetAppToken()
    {
        if (appToken != null)
        {
            if (Application.platform == RuntimePlatform.Android)
                return appToken.android;
            else
                return appToken.ios;
        }
        return string.Empty;
    }
}

public class WechatSettingData
{
    public bool isEnable;
    public string appId = "YOUR_WECHAT_APP_ID";
}

public class FacebookSettingData
{
    public bool isEnable;
    public string appName = "King of Avalon";
    public string appId = "YOUR_FACEBOOK_APP_ID";
    public int selectedAppIndex = 0;
}

/// <summary>
/// Holds one string per platform; the token getters pick android on Android and ios everywhere
/// else.
/// </summary>
public class ChannelItem
{
    public string ios = string.Empty;
    public string android = string.Empty;
}
public class AdjustInfo
{
    public bool isEnable;
    public AdjustBaseInfo normal = null;
    public AdjustEvents events = null;
    public AdjustSecrets secret = null;

    /// <summary>
    /// Returns the stored platform list itself rather than a copy, so edits by the caller change
    /// these settings, and the result is null if that platform's list was never set. Only a missing
    /// secret section yields a fresh empty list.
    /// </summary>
    public List<long> GetSecret()
    {
        List<long> secrets = new List<long>();
        if(secret != null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                secrets = secret.android;
            }
            else
            {
                secrets = secret.ios;
            }
        }
        return secrets;
    }

    /// <summary>
    /// Picks the platform list, then replaces it with a new empty list when it is null or holds
    /// only null or empty strings: ["", null] becomes [], while ["", "x"] is returned as the same
    /// list.
    /// </summary>
    public List<string> GetNormal()
    {
        List<string> normals = new List<string>();
        if (normal != null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                normals = normal.android;
            }
            else
            {
                normals = normal.ios;
            }
        }
        if (IsEmpty(normals))
            return new List<string>();
        return normals;
    }

    /// <summary>
    /// Scans until it finds a non-empty string; a null list counts as empty.
    /// </summary>
    private bool IsEmpty(List<string> list)
    {
        bool isEmpty = true;
        if (list != null)
        {
            for(int i = 0; i < list.Count; i++)
            {
                string val = list[i];
                if(!string.IsNullOrEmpty(val))
                {
                    isEmpty = false;
                    break;
                }
            }
        }
        return isEmpty;
    }
}

public class AdjustSecrets
{
    public List<long> ios;
    public List<long> android;
}

public class AdjustEvents
{
    public Dictionary<string, string> ios;
    public Dictionary<string, string> android;
}

public class AdjustBaseInfo
{
    public List<string> ios;
    public List<string> android;
}

public class U8Setting
{
    public Dictionary<string, U8ChannelSetting> channels = null;
}

public class U8ChannelSetting
{
    public string server = string.Empty;
    public Dictionary<string, string> appIds = null;
}

public class HeroSetting
{
    public string imUrl = string.Empty;
}

public class AndroidSetting
{
    public bool weTestEnable = false;
    public string launcherActivity = "UnityPlayerNativeActivity";
    public string targetSDKVersion = "23";
    public string buildToolsVersion = "23.0.1";
    public string minSDKVersion = "15";
    public string compileSDKVersion = "23";
    public string androidKeystorePath = "ixnelix_gog.keystore";
    public string androidKeystorePassword = "YOUR_KEYSTORE_PASSWORD";
    public string androidKeystoreAlias = "ixnelix";
    public string androidKeystoreAliasPassword = "YOUR_KEYSTORE_ALIAS_PASSWORD";
    public List<string> modules = null;
    public List<string> removeLibs = null;
    public List<string> dependLibs = null;
    public Dictionary<string, string> gradleInsertItems = null;
    public Dictionary<string, string> replaceItems = null;
    public Dictionary<string, string> insertItems = null;
    public Dictionary<string, string> replaceCodes = null;
    public Dictionary<string, string> insertCodes = null;
    public Dictionary<string, string> insertBeforCodes = null;
}

public class IOSSetting
{
    public class PlistSettingsData
    {
        public bool clearURLTypes = true;
    }

    public PlistSettingsData plist = null;
    public string applicationController = "Classes/UnityAppController.mm";
}
