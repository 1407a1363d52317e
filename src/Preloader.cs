/*
 * Runs the loading sequence as a state machine. Init disposes any earlier run, creates the states
 * with steps 1 to 14, picks an entry state from the reload mode and shows the splash. Each state
 * reports completion through one of the On...Finish methods, which moves the machine to the next
 * state: version, gateway, initialize, SDK, config list, bundle info, bundles, config files, then
 * user data (through pre-login when the hero define is set), RTM, pre-open and OTA. ReStart raises
 * _isRestart, which freezes transitions, config parsing and splash updates until Init clears it.
 */
using System;
using System.Collections;

using UnityEngine;
using Elephant;
using System.Linq;
using Archive;
using ICSharpCode.SharpZipLib.Zip;

public class Preloader
{
    private static Preloader _instance;
    /// <summary>
    /// Created lazily on first access and then reused for every later run.
    /// </summary>
    public static Preloader inst
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Preloader();
            }
            return _instance;
        }
    }

    private bool _fullLoad;
    private bool _isRestart;

    private ArrayList _localVersion;
    private ArrayList _remoteVersion;

    private Hashtable _localVerHt;
    private Hashtable _remoteVerHt;

    public Hashtable _localConfigVerHt;
    public Hashtable _remoteConfigVerHt;

    public Hashtable _localMapVerHt;
    public Hashtable _remoteMapVerHt;

    public Preloader()
    {
        // A three-slot version list with every slot at -1; Dispose restores the same value.
        _localVersion = new ArrayList() { -1, -1, -1 };
        configs = new Hashtable();
    }

    private StateMachine _stateMachine;

    private GatewayState gateway;
    private InitializeState initState;
    private GameVersionState gameVersionState;
    private StartUpIxneLixSDKState sdkState;
    private ConfigFilesVerListState configFilsState;
    private BundleInfoListStateNew bundleInfoState;
    private LoadBundlesState cacheBunldState;
    private LoadConfigFilesState loadConfigFileStae;
    private InitUserDataState initDataState;
    private BeforehandUIState preloadUIstate;
    private ConnectRTMState connectRTMState;
    private PreOpenBundleUpdateState preOpenBundleUpdateState;
    private OTABundleUpdateState otaBundleUpdateState;
    private PreLoginState preLoginState;

    private bool loadConfigsReady = false;

    private Hashtable configs;

    public void Init()
    {

        // Clears any earlier run's version tables and state machine, and resets _isRestart, so
        // transitions work again.
        Dispose();

        _stateMachine = new StateMachine();
        loadConfigsReady = false;

        if (CustomDefine.IsHeroDefine())
        {
            QuadaNo.Localization.Instance.CurrentLanguage = "zh-CN";

        }
        AddState1();
    }

    private void AddState1()
    {
        int step = 1;
        // step++ passes the current value, then increments it, so the game version state gets 1
        // and the OTA state gets 14.
        _stateMachine.AddState(gameVersionState = new GameVersionState(step++));
        _stateMachine.AddState(gateway = new GatewayState(step++));
        _stateMachine.AddState(initState = new InitializeState(step++));
        _stateMachine.AddState(sdkState = new StartUpIxneLixSDKState(step++));
        _stateMachine.AddState(configFilsState = new ConfigFilesVerListState(step++));
        _stateMachine.AddState(bundleInfoState = new BundleInfoListStateNew(step++));
        _stateMachine.AddState(cacheBunldState = new LoadBundlesState(step++));
        _stateMachine.AddState(loadConfigFileStae = new LoadConfigFilesState(step++));
        _stateMachine.AddState(preLoginState = new PreLoginState(step++));
        _stateMachine.AddState(initDataState = new InitUserDataState(step++));
        _stateMachine.AddState(connectRTMState = new ConnectRTMState(step++));
        _stateMachine.AddState(preloadUIstate = new BeforehandUIState(step++));
        _stateMachine.AddState(preOpenBundleUpdateState = new PreOpenBundleUpdateState(step++));
        _stateMachine.AddState(otaBundleUpdateState = new OTABundleUpdateState(step++));


        // A Normal reload before user data was ever initialized is treated as Deep. A Normal mode
        // that passes this check matches no case below, so no state is set here.
        if (GameEngine.ReloadMode == GameEngine.LoadMode.Normal && !InitUserDataState.Visited)
        {
            GameEngine.ReloadMode = GameEngine.LoadMode.Deep;
        }

        switch (GameEngine.ReloadMode)
        {
            case GameEngine.LoadMode.Lite:
                _stateMachine.SetState(preLoginState);
                break;
            case GameEngine.LoadMode.Deep:
                _stateMachine.SetState(gameVersionState);
                // The custom splash film plays only in the first game loop, not on later deep
                // reloads.
                if (GameEngine.GameLoopCount == 1)
                {
                    PlayCustomSplash();
                }
                break;
        }

        UI.UIManager.inst.splashScreen.Show();
    }

    private void PlayCustomSplash()
    {
        if (CustomDefine.IsHeroDefine())
        {
            HeroWrapper.Instance.Init();
            Handheld.PlayFullScreenMovie("HeroAsset/splash.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        }
    }

    public void Dispose()
    {
        _isRestart = false;

        // Restores the initial three-slot value so a new run starts from the same local version.
        _localVersion = new ArrayList() { -1, -1, -1 };
        _remoteVersion = null;

        if (_localVerHt != null)
        {
            _localVerHt.Clear();
        }

        if (_remoteVerHt != null)
        {
            _remoteVerHt.Clear();
        }


        if (_stateMachine != null)
        {
            _stateMachine.Dispose();
            _stateMachine = null;
        }
    }

    public void OnPreLoginFinish()
    {
        if (!_isRestart)
        {
            // Every transition below is dropped while a restart is pending, so a late completion
            // from a disposed state cannot move the machine.
            _stateMachine.SetState(initDataState);
        }

    }

    public void OnInitFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(sdkState);
        }
    }

    public void OnGatewayStateFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(initState);
        }
    }

    public void OnGameVersionFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(gateway);
        }
    }

    public void OnStartUpIxneLixSDKFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(configFilsState);
        }
    }

    public void OnConfigFilseVerListFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(bundleInfoState);
        }
    }

    public void OnBundleVerListFinish()
    {
        if (!_isRestart)
        {
            // Both this and the localization callback below lead to loading the config files.
            _stateMachine.SetState(cacheBunldState);
        }
    }

    public void OnLoadBundlesFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(loadConfigFileStae);
        }
    }

    public void OnLoadLocalizeBundlesFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(loadConfigFileStae);
        }
    }

    public void OnLoadConfigFilesFinish()
    {
        if (!_isRestart)
        {
            // The hero define goes through pre-login before user data; otherwise user data follows
            // directly.
            loadConfigsReady = true;

            if (CustomDefine.IsHeroDefine())
            {
                _stateMachine.SetState(preLoginState);
            }
            else
            {
                _stateMachine.SetState(initDataState);
            }

        }
    }

    public void On37InitSuccess()
    {

    }




    public void OnInitDataFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(connectRTMState);
        }
    }


    public void OnConnectRTMFinish()
    {
        if (!_isRestart)
        {
            // Goes straight to the pre-open state; the UI preload state is entered only through
            // OnLoadExtraDataFinish.
            _stateMachine.SetState(preOpenBundleUpdateState);
        }
    }

    public void OnLoadExtraDataFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(preloadUIstate);
        }
    }
    public void OnLoadUIFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(preOpenBundleUpdateState);
        }
    }

    public void OnPreOpenFinish()
    {
        if (!_isRestart)
        {
            _stateMachine.SetState(otaBundleUpdateState);
        }
    }

    public void BuildConfig(string inKey, byte[] bytes)
    {
        if (_isRestart)
        {
            return;
        }

        // Only keys containing ".json" are parsed; other data is ignored.
        if (inKey.Contains(".json"))
        {

            string json = Utils.ByteArray2String(bytes);


            Utils.Json2Object(json, true);
        }
    }



    public void AddConfigData(string key, byte[] data)
    {
        // The first data stored for a key is kept; later data for the same key is dropped.
        if (!configs.ContainsKey(key))
        {
            configs.Add(key, data);
        }
    }



    public void ReStart(string error, bool full = false)
    {


        if (!_isRestart)
        {
            _isRestart = true;

            _fullLoad = full;

            // Dispose resets _isRestart to false, so it is raised again on the next line to keep
            // transitions blocked until Init runs.
            Dispose();
            _isRestart = true;
        }
    }

    public bool FullLoad
    {
        get
        {
            return _fullLoad;
        }
        set
        {
            _fullLoad = value;
        }
    }

    public Hashtable LocalVerHt
    {
        get
        {
            return _localVerHt;
        }
        set
        {
            _localVerHt = value;
        }
    }

    public Hashtable RemoteVerHt
    {
        get
        {
            return _remoteVerHt;
        }
        set
        {
            _remoteVerHt = value;
        }
    }

    public bool IsRestart
    {
        get
        {
            return _isRestart;
        }
    }

    public void SplashScreen(string description, float progress)
    {
        // Splash updates are suppressed during a restart.
        if (!_isRestart)
        {
            UI.UIManager.inst.splashScreen.SetMessage(description);
            UI.UIManager.inst.splashScreen.SetValue(progress);
        }
    }
}
