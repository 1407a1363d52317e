/*
 * Holds the parsed game settings and answers typed questions about them for the rest of the
 * client. Start runs outside the editor: it asks an Android Java helper for the raw file and
 * deserializes it with JsonFx. It then marks the reader ready, copies values into Ixnelix and
 * Facebook, initializes Firebase ads and may attach WeTest automation. Nearly every getter first
 * checks the ready flag and the chain of nested sections, so code may call them before Start
 * finishes. Payment getters prefer values held by PaymentManager. The setters change only the
 * in-memory copy, which GetJsonContent serializes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ixnelix;
using Ixnelix.Internal;
using Facebook.Unity;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

/// <summary>
/// Lazily created singleton that parses the packaged "game_settings" file and pushes its values
/// into the Facebook, Ixnelix, Firebase and WeTest setup. Every getter falls back to an empty value
/// until a parse succeeds.
/// </summary>
public class SettingReader
{
    const string INITIALIZE_AD_KEY = "firefabe_ad";

    /// <summary>
    /// Set on first access to Instance, which later calls return.
    /// </summary>
    static SettingReader _instance = null;
    /// <summary>
    /// Null until file or SetData content deserializes; getters read it only after checking
    /// _isReady.
    /// </summary>
    SettingConfigs _settings;
    bool _isReady;
    /// <summary>
    /// The Java helper from the last raw-file read, kept so it can be disposed before the next one.
    /// </summary>
    AndroidJavaObject _reader;
    Dictionary<string, bool> _inits = new Dictionary<string, bool>();

    static Facebook.Unity.InitDelegate cdb;

    public SettingReader ()
    {
    }
    
    static public SettingReader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettingReader();
            }
            
            return _instance;
        }
    }

    #region New Settings
    /// <summary>
    /// True once some content deserialized; it is not set back to false when later content is
    /// empty.
    /// </summary>
    public bool IsReady
    {
        get
        {
            return _isReady;
        }
    }


    /// <summary>
    /// The Adjust events getters below rely on this check for the adjust section and test only the
    /// events levels themselves.
    /// </summary>
    public bool AdjustEnable()
    {
        if (IsReady && _settings.runtime != null && _settings.runtime.adjust != null)
        {
            return _settings.runtime.adjust.isEnable;
        }
        return false;
    }

    /// <summary>
    /// Returns the live RUMConfig object from the settings, or null; callers must handle null.
    /// </summary>
    public RUMConfig GetRUMConfig()
    {

        if (IsReady && _settings.runtime != null && _settings.runtime.rum != null)
        {
            return _settings.runtime.rum;
        }
        return null;
    }

    public string GetIcons()
    {
        if (IsReady && _settings.compileTime != null && _settings.compileTime.icons != null)
        {
            return _settings.compileTime.icons;
        }
        return string.Empty;
    }

    public bool ModuleIsInclue(string modueName)
    {
        // Matches module names exactly with List.Contains, so case and spelling must match the
        // file.
        if (IsReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.modules != null)
        {
            return _settings.compileTime.android.modules.Contains(modueName);
        }
        return false;
    }

    public bool FirebaseIsEnable()
    {
        if (IsReady && _settings.runtime != null && _settings.runtime.firebase != null)
        {
            return _settings.runtime.firebase.isEnable;
        }
        return false;
    }

    public bool FirebaseAdIsEnable()
    {
        // Builds on FirebaseIsEnable, so the ad module counts only when Firebase itself is enabled
        // too.
        if (FirebaseIsEnable() && _settings.runtime != null && _settings.runtime.firebase != null && _settings.runtime.firebase.adMod != null)
        {
            return _settings.runtime.firebase.adMod.isEnable;
        }
        return false;
    }

    public string GetFirebaseAdAppId()
    {
        if (FirebaseAdIsEnable())
        {
            // Any platform other than Android, including the editor, gets the iOS id.
            if (Application.platform == RuntimePlatform.Android)
            {
                return _settings.runtime.firebase.adMod.appIds.android;
            }
            return _settings.runtime.firebase.adMod.appIds.ios;
        }
        return string.Empty;
    }

    public string GetLoadingImage()
    {
        if (IsReady && _settings.runtime != null)
        {
            // A null or empty entry also yields string.Empty, so callers never see null here.
            if (!string.IsNullOrEmpty(_settings.runtime.loadingImage))
            {
                return _settings.runtime.loadingImage;
            }
        }
        return string.Empty;
    }



    public Dictionary<string, string> GetAdjustAndroidEvents()
    {

        // Callers get a new empty dictionary on each fallback, so adding to it changes no
        // settings; this Android variant also logs an error first.
        if (AdjustEnable() && _settings.runtime.adjust.events != null && _settings.runtime.adjust.events.android != null)
        {
            return _settings.runtime.adjust.events.android;
        }
        D.error("adjust events is empty~~");
        return new Dictionary<string, string>();
    }

    public Dictionary<string, string> GetAdjustiOSEvents()
    {
        if (AdjustEnable() && _settings.runtime.adjust.events != null && _settings.runtime.adjust.events.ios != null)
        {
            return _settings.runtime.adjust.events.ios;
        }
        return new Dictionary<string, string>();
    }

    public void Start()
    {
        // In the editor nothing is read or applied, so IsReady stays false and getters return
        // their fallbacks.
        if (Application.isEditor)
        {
            return;
        }
       
        // Once ready, a second call only re-applies the values, which carries a SetEnvironment
        // change into IxnelixSettings.Environment, and returns before StartWeTest.
        if (_isReady)
        {
            SetUp();
            SetFB();
            SetFireBase();
            return;
        }
        else
        {
            _isReady = false;
            // The default file name here and in GetRawSettingFile is game_settings; GetSDKSetting
            // reads a second file named ixnelix the same way.
            string settingContent = GetRawSettingFile("game_settings");
            if (!string.IsNullOrEmpty(settingContent))
            {
                // When deserializing yields null nothing is applied; when the file is empty SetFB
                // still runs but, with no settings yet, changes nothing.
                _settings = JsonReader.Deserialize<SettingConfigs>(settingContent);
                if (_settings != null)
                {
                    _isReady = true;
                    SetUp();
                    SetFB();
                    SetFireBase();
                }
            }else
            {
                SetFB();
            }
        }
        // Reached only on the first-time path, whether or not the file parsed; IsWeTestEnable then
        // decides.
        StartWeTest();
    }

    public bool IsWechatEnable()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.wechat != null)
        {
            return _settings.compileTime.wechat.isEnable;
        }
        return false;
    }

    public bool IsWeTestEnable()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null)
        {
            return _settings.compileTime.android.weTestEnable;
        }
        return false;
    }

    /// <summary>
    /// Returns the same list ModuleIsInclue searches, or null when it is missing.
    /// </summary>
    public List<string> GetDependModules()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.modules != null)
        {
            return _settings.compileTime.android.modules;
        }
        return null;
    }

    public Dictionary<string ,string> GetReplaceItems()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.replaceItems!=null)
        {
            return _settings.compileTime.android.replaceItems;
        }
        return new Dictionary<string ,string>();
    }

    public Dictionary<string ,string> GetInsertItems()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.insertItems!=null)
        {
            return _settings.compileTime.android.insertItems;
        }
        return new Dictionary<string ,string>();
    }

    public Dictionary<string ,string> GetReplaceCodes()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.replaceCodes!=null)
        {
            return _settings.compileTime.android.replaceCodes;
        }
        return new Dictionary<string ,string>();
    }

    /// <summary>
    /// This getter and the four below return null when the entry is missing, unlike the three
    /// above, which return a new empty dictionary; callers must check for null.
    /// </summary>
    public Dictionary<string ,string> GetInsertBeforCodes()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.insertBeforCodes!=null)
        {
            return _settings.compileTime.android.insertBeforCodes;
        }
        return null;
    }

    public Dictionary<string ,string> GetInsertCodes()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.insertCodes!=null)
        {
            return _settings.compileTime.android.insertCodes;
        }
        return null;
    }

    public Dictionary<string ,string> GetGradleInsertItems()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.gradleInsertItems!=null)
        {
            return _settings.compileTime.android.gradleInsertItems;
        }
        return null;
    }

    public List<string> GetDependLibs()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.dependLibs!=null)
        {
            return _settings.compileTime.android.dependLibs;
        }
        return null;
    }

    public List<string> GetRemoveLibs()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.android != null && _settings.compileTime.android.removeLibs!=null)
        {
            return _settings.compileTime.android.removeLibs;
        }
        return null;
    }

    /// <summary>
    /// Loads settings from a JSON string passed in instead of from the file and applies the Ixnelix
    /// and Facebook values. It does not initialize Facebook or Firebase and does not start WeTest.
    /// </summary>
    public void SetData(string content)
    {
        // Empty content changes nothing; unlike Start, this also runs in the editor.
        if (!string.IsNullOrEmpty(content))
        {
            _settings = JsonReader.Deserialize<SettingConfigs>(content);
            if (_settings != null)
            {
                _isReady = true;
                SetUp();
                FacebookSettings.SelectedAppIndex = _settings.baseData.facebookSettings.selectedAppIndex;
                IxnelixSettings.FacebookAppId = _settings.baseData.facebookSettings.appId;
                IxnelixSettings.FacebookAppName = _settings.baseData.facebookSettings.appName;
                IxnelixSettings.FacebookEnabled = _settings.baseData.facebookSettings.isEnable;
            }
        }
    }

    /// <summary>
    /// Returns the live object, so changes made through it alter the parsed settings.
    /// </summary>
    public ReYunSettingData ReYun
    {
        get
        {
            if(_isReady)
            {
                return _settings.runtime.reYun;
            }
            return null;
        }
    }

    /// <summary>
    /// Serializes the current in-memory settings, including any changes made by the setters below,
    /// not the original file text.
    /// </summary>
    public string GetJsonContent()
    {
        if(_isReady)
        {
            return Utils.Object2Json(_settings);
        }
        return string.Empty;
    }

    /// <summary>
    /// This setter and the two like it change only the parsed copy and are ignored until the reader
    /// is ready; nothing is written back to the file.
    /// </summary>
    public void SetWeTest(bool value)
    {
        if (_isReady)
        {
            _settings.compileTime.android.weTestEnable = value;
        }
    }

    public void SetEnvironment(string evn)
    {
        if (_isReady)
        {
            _settings.runtime.environment = evn;
        }
    }

    public string GetDisplayName()
    {
        if (_isReady)
        {
            return _settings.compileTime.displayName;
        }
        return string.Empty;
    }

    public AdjustInfo Adjust
    {
        get
        {
            if (_isReady)
            {
                return _settings.runtime.adjust;
            }
            return null;
        }
    }

    /// <summary>
    /// Reflects SetEnvironment at once, although IxnelixSettings.Environment changes only on the
    /// next SetUp.
    /// </summary>
    public string GetEnvironment()
    {
        if (_isReady)
        {
            return _settings.runtime.environment;
        }
        return string.Empty;
    }

    /// <summary>
    /// True only when the platform's server channel is non-empty and equals key exactly; for
    /// example a channel of "cn" matches HasDefine("cn") but not HasDefine("CN").
    /// </summary>
    public bool HasDefine(string key)
    {
        if (IsReady)
        {
            string channel = GetServerChannel();
            if (!string.IsNullOrEmpty(channel))
            {
                return channel == key;
            }
        }

        return false;
    }

    public string GetURLScheme()
    {
        if (IsReady)
        {
            return _settings.compileTime.urlscheme;
        }
        return string.Empty;
    }

    public string GetBundleID()
    {
        if (IsReady)
        {
            return _settings.baseData.bundleID;
        }
        // Before settings are ready a fixed bundle id is returned instead of an empty string.
        return "com.milalin.gog";
    }

    public string GetProductID()
    {
        // Returns the same fixed id regardless of settings, even after ResetBundleId.
        return "com.milalin.gog";
    }

    public void ResetBundleId(string bundleId)
    {
        if (IsReady)
        {
            _settings.baseData.bundleID = bundleId;
        }
    }

    /// <summary>
    /// Firebase is initialized only when its ad module is enabled; Firebase enabled without it
    /// starts nothing here.
    /// </summary>
    private void SetFireBase()
    {
        if (IsReady)
        {
            if (FirebaseAdIsEnable())
            {
                InitializeFirebase();
            }
        }
    }

    private void InitializeFirebase()
    {
        // Checks the ad flag again, so calling it directly still starts nothing when ads are off.
        Debug.Log("Enabling data collection.");
        if (FirebaseAdIsEnable())
        {
            FirebaseProxy.Instance.Initialize();
        }
    }

    private void SetFB()
    {
        if (_isReady)
        {
            FacebookSettings.SelectedAppIndex = _settings.baseData.facebookSettings.selectedAppIndex;
            IxnelixSettings.FacebookAppId = _settings.baseData.facebookSettings.appId;
            IxnelixSettings.FacebookAppName = _settings.baseData.facebookSettings.appName;
            IxnelixSettings.FacebookEnabled = _settings.baseData.facebookSettings.isEnable;


        }
        // _settings is non-null only after a successful parse, when the Facebook values above were
        // copied first. FB.ActivateApp needs an initialized SDK, so an uninitialized one is
        // initialized and activation runs from the Init callback.
        if (_settings != null && _settings.baseData.facebookSettings.isEnable)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(delegate
                {
                    FB.ActivateApp();
                });
            }
        }

    }


    private void StartWeTest()
    {
        if (IsWeTestEnable())
        {
            // Looks for a scene object named Bridge; without one nothing happens, and the
            // behaviour is added at most once.
            GameObject bridge = GameObject.Find("Bridge");
            if (bridge != null)
            {
                WeTest.U3DAutomation.U3DAutomationBehaviour weTest = bridge.GetComponent<WeTest.U3DAutomation.U3DAutomationBehaviour>();
                if (weTest == null)
                {
                    bridge.AddComponent<WeTest.U3DAutomation.U3DAutomationBehaviour>();
                }
            }
        }
    }

    /// <summary>
    /// Game id, key and environment are copied even when empty, unlike the guarded values below.
    /// </summary>
    private void SetUp()
    {
        if (_isReady)
        {
            // Keystore and SDK-version values overwrite the Ixnelix defaults only when non-empty,
            // so blank entries in the file keep the current values.
            IxnelixSettings.IxnelixGameId = _settings.runtime.gameId;
            IxnelixSettings.IxnelixGameKey = _settings.runtime.gameKey;
            IxnelixSettings.Environment = _settings.runtime.environment;

            if (!string.IsNullOrEmpty(_settings.compileTime.android.androidKeystorePath))
            {
                IxnelixSettings.AndroidKeystorePath = _settings.compileTime.android.androidKeystorePath;
            }

            if (!string.IsNullOrEmpty(_settings.compileTime.android.androidKeystoreAlias))
            {
                IxnelixSettings.AndroidKeystoreAlias = _settings.compileTime.android.androidKeystoreAlias;
            }

            if (!string.IsNullOrEmpty(_settings.compileTime.android.androidKeystorePassword))
            {
                IxnelixSettings.AndroidKeystorePassword = _settings.compileTime.android.androidKeystorePassword;
            }

            if (!string.IsNullOrEmpty(_settings.compileTime.android.androidKeystoreAliasPassword))
            {
                IxnelixSettings.AndroidKeystoreAliasPassword = _settings.compileTime.android.androidKeystoreAliasPassword;
            }
            // SDK version values are applied only when CustomDefine.IsHeroDefine() holds; other
            // builds keep the current Ixnelix versions.
            if (CustomDefine.IsHeroDefine())
            {
                if (!string.IsNullOrEmpty(_settings.compileTime.android.targetSDKVersion))
                {
                    IxnelixSettings.AndroidTargetSdkVersion = _settings.compileTime.android.targetSDKVersion;
                }

                if (!string.IsNullOrEmpty(_settings.compileTime.android.minSDKVersion))
                {
                    IxnelixSettings.AndroidMinSdkVersion = _settings.compileTime.android.minSDKVersion;
                }

                if (!string.IsNullOrEmpty(_settings.compileTime.android.compileSDKVersion))
                {
                    IxnelixSettings.AndroidCompileSdkVersion = _settings.compileTime.android.compileSDKVersion;
                }
            }
      
        }
    }

    public string GetRumTag()
    {
        if (_isReady)
        {
            return _settings.runtime.rumTag;
        }
        return string.Empty;
    }

    public string GetVersionFlag()
    {
        if (_isReady)
        {
            return _settings.runtime.versionFlag;
        }
        return string.Empty;
    }

    public string GetServerAndroidChannel()
    {
        if (_isReady)
        {
            // Always the Android entry, whatever the current platform; GetServerChannel picks by
            // platform.
            return _settings.runtime.severChannel.android;
        }

        return string.Empty;
    }

    public string GetIAPChannel()
    {
        if (_isReady)
        {
            // Android uses the android entry and every other platform the ios one, as in
            // GetServerChannel.
            if (Application.platform == RuntimePlatform.Android)
            {
                return _settings.runtime.iapChannel.android;
            }
            return _settings.runtime.iapChannel.ios;
        }
        return string.Empty;
    }

    public string GetServerChannel()
    {
        if (_isReady)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return _settings.runtime.severChannel.android;
            }
            return _settings.runtime.severChannel.ios;
        }
        
        return string.Empty;
    }

	public string GetSDKSetting ()
    {
        // Returns an SDK override only when runtime.resetSdkConfig is set. It is read from a
        // separate Base64-encoded "ixnelix" file under sdk.<environment>; any missing level gives
        // an empty string.
        if (!_isReady || !_settings.runtime.resetSdkConfig)
        {
            return string.Empty;
        }

        string settingContent = GetRawSettingFile("ixnelix");
        if (!string.IsNullOrEmpty(settingContent))
        {
            
            settingContent =  Utils.Base64Decode(settingContent);
            var table = Utils.Json2Object(settingContent, true) as Hashtable;
            if(table!=null && table.ContainsKey("sdk"))
            {
            
                var sdkTable = table["sdk"] as Hashtable;
                if(sdkTable!=null)
                {
                    var evn = GetEnvironment();
                    Debug.Log(" Environment :" + evn);
                    if(sdkTable.ContainsKey(evn) && sdkTable[evn]!=null)
                    {
                        // Example: if the decoded file is {"sdk":{"sandbox":{...}}} and the
                        // environment is sandbox, the inner sandbox object is serialized back to
                        // JSON and returned.
                        return Utils.Object2Json(sdkTable[evn]);
                    }
                }
            }      
        }
        
		return string.Empty;	
	}
	public string GetRawSettingFile(string fileName = "game_settings")
    {
        // In the editor no file is read and the result is always string.Empty, so Start and
        // GetSDKSetting find no content.
        if (Application.isEditor)
        {
            return string.Empty;
        }
        
        string ret = string.Empty;
        ret = androideGtRawSettingFile(fileName);
        return ret;
    }

    /// <summary>
    /// Each read builds a new Java helper and disposes the previous one, so at most one is held;
    /// the helper's getRawTextFile returns the file's text.
    /// </summary>
    private string androideGtRawSettingFile(string fileName)
    {
        if (_reader != null)
        {
            _reader.Dispose();
        }
        _reader = new AndroidJavaObject("com.ixnelix.game.settings.SettingReader");
        return _reader.Call<string>("getRawTextFile", fileName);
    }

    /// <summary>
    /// Lookup order: a non-empty PaymentManager.PaymentAppId, then the payment appIds entry for
    /// vne, then a fixed fallback, which is returned even when the reader is not ready.
    /// </summary>
    public string GetAppId(string vne)
    {
        if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId))
        {
            return PaymentManager.Instance.PaymentAppId;
        }

        if (_isReady && _settings.runtime != null && _settings.runtime.payment != null && _settings.runtime.payment.appIds != null && _settings.runtime.payment.appIds.ContainsKey(vne))
        {
            return _settings.runtime.payment.appIds[vne];
        }
        return "17";
    }

    bool IsProduction()
    {
        if (_isReady && _settings.runtime != null)
        {
            // Any environment other than the exact string sandbox counts as production, including
            // an empty one.
            return _settings.runtime.environment != "sandbox";
        }
        return false;
    }

    public string GetWechatURL()
    {
        // A payment URL held by PaymentManager wins, with the WeChat signing path appended;
        // otherwise the file's production or sandbox URL is chosen by IsProduction.
        if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl))
        {
            return PaymentManager.Instance.PaymentUrl + "/payment/wechat_sign_data/";
        }
        if (_isReady && _settings.runtime != null && _settings.runtime.payment != null)
        {
            if (IsProduction())
            {
                return _settings.runtime.payment.wechat.production;
            }
            return _settings.runtime.payment.wechat.sandbox;
        }
        return string.Empty;
    }

    public string GetAlipayURL()
    {
        // Same order as GetWechatURL, with the Alipay signing path.
        if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl))
        {
            return PaymentManager.Instance.PaymentUrl + "/payment/alipay_sign_data/";
        }
        if (_isReady && _settings.runtime != null && _settings.runtime.payment != null)
        {
            if (IsProduction())
            {
                return _settings.runtime.payment.alipay.production;
            }
            return _settings.runtime.payment.alipay.sandbox;
        }
        return string.Empty;
    }

    public string GetWechatAppId()
    {
        if (_isReady && _settings.compileTime != null && _settings.compileTime.wechat != null)
        {
            return _settings.compileTime.wechat.appId;
        }
        return string.Empty;
    }

    public string GetHeroImUrl()
    {
        if (_isReady && _settings.runtime != null && _settings.runtime.hero != null)
        {
            return _settings.runtime.hero.imUrl;
        }
        return string.Empty;
    }
    public string GetU8Server(string channelId)
    {
        if (_isReady && _settings.runtime != null && _settings.runtime.u8 != null && _settings.runtime.u8.channels != null && _settings.runtime.u8.channels.ContainsKey(channelId))
        {
            // Only a channel id present in u8.channels yields a server; an unknown id gives an
            // empty string.
            return _settings.runtime.u8.channels[channelId].server;
        }
        return string.Empty;
    }

    public string GetU8PaymentAppId(string channelId,string evn)
    {
        // Order: PaymentManager's id, then the channel's appIds entry for evn, then GetAppId(evn).
        // Example: a ready reader with no entry for the channel falls through to GetAppId, which
        // may return its fixed fallback; a reader that is not ready returns an empty string
        // instead.
        if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId))
        {
            return PaymentManager.Instance.PaymentAppId;
        }
        if (_isReady)
        {
            if (_settings.runtime != null && _settings.runtime.u8 != null && _settings.runtime.u8.channels != null && _settings.runtime.u8.channels.ContainsKey(channelId) && _settings.runtime.u8.channels[channelId].appIds != null && _settings.runtime.u8.channels[channelId].appIds.ContainsKey(evn))
            {
                return _settings.runtime.u8.channels[channelId].appIds[evn];
            }
            return GetAppId(evn);
        }
        return string.Empty;
    }

    public string GetSettingServer()
    {
        if (_isReady)
        {
            if (_settings.runtime != null)
            {
                // An empty server entry is reported as string.Empty, the same as a missing one.
                if (!string.IsNullOrEmpty(_settings.runtime.server))
                {
                    return _settings.runtime.server;
                }
            }
        }
        return string.Empty;
    }

    #endregion
}
