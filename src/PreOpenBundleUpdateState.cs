/*
 * Caches the remaining "static+" bundles, excluding those already handled by the preload or
 * localization steps, while the opening cinematic plays, then starts the game and the lobby
 * loaders. Prepare fills a stack of bundle names and starts one cache request. Each successful
 * load pops and requests the next one, and the state finishes when both the stack and the
 * in-flight set are empty. CheckCanStart is reached from both the cinematic end and Finish: the
 * first caller only sets canStartGame, and the second starts the game. Once the required loader
 * responses arrive, Process waits a few ready frames before hiding the splash and handing over to
 * the preloader.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PreOpenBundleUpdateState : LoadBaseState
{
    //这里是最大线程数量
    private const int maxthread = 1;
    /// <summary>
    /// Bundle names still to be requested; popped last-in first-out, and its count drives both the
    /// progress bar and the "done/total" text.
    /// </summary>
    private Stack<string> preopenversionlist = new Stack<string>();
    /// <summary>
    /// Number of extra ready frames Process waits before leaving the splash; with 2, the third
    /// qualifying frame acts.
    /// </summary>
    private int delay = 2;
    private int total;
    private bool isSkipIAP;
    private bool isSkipAll;
    private int _count;
    /// <summary>
    /// Count of observed loader responses needed when neither skip flag applies.
    /// </summary>
    private int _max = 2;
    /// <summary>
    /// Set by RequiredLoadFinish; Process does nothing until it is true.
    /// </summary>
    private bool _requireLoadFinish;
    /// <summary>
    /// Makes the observer and loader setup in CheckCanStart run only once, although CheckCanStart
    /// is called from two places.
    /// </summary>
    private bool _isInitLoader;

    public PreOpenBundleUpdateState(int step)
        : base(step)
    {
    }

    #region DevSetting

    [DevSetting(null, "General", null)]
    public static bool skipOpeningCinematic = false;
    #endregion

    public override string Key
    {
        get { return "PreOpenBundleUpdateState"; }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.PreOpenUpdate;
        }
    }


    protected override void Prepare()
    {
        base.Prepare();

        // Subscribed before any cache request is made, so no completion is missed; removed again
        // in Finish.
        BundleManager.Instance.onBundleLoaded += OnBundleLoadFinished;

        //预下载和 缓存开场动画
        if (AssetManager.IsLoadAssetFromBundle)
        {
            InitPreOpenList();
        }

        // The cinematic's end and Finish both call CheckCanStart. When the film is skipped, the
        // flag is set here instead, so Finish alone starts the game.
        if (!skipOpeningCinematic)
        {
            OpeningCinematicManager.Instance.onOpeningCinematicTerminate += OnCinematicTerminate;
            OpeningCinematicManager.Instance.Startup();
        }
        else
        {
            GameEngine.Instance.canStartGame = true;
        }


        // Without bundles, or with none left to cache, the state finishes at once. The film has
        // already been started above.
        if (!AssetManager.IsLoadAssetFromBundle || preopenversionlist.Count == 0)
        {
            Finish();
            return;
        }
        BeginUpdatePreOpenBundle();
    }

    private void OnCinematicTerminate()
    {
        SpeedUpUpdating();
        CheckCanStart();
        if (Application.platform == RuntimePlatform.Android)
        {
            GooglePlayGameManager.Instance.Login();
        }
    }

    private void UpdateEventHandler(double t)
    {
        float tmEvenlyValue = SplashDataConfig.GetValue(CurrentPhase);

        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, tmEvenlyValue, 0.02f);

        RefreshProgress(GameEngine.Instance.iTweenValue);
    }
    private void OnBundleLoadFinished(string name, bool success)
    {
        string bundlename = name;
        // Completion names may carry the ".assetbundle" suffix while the tracked names do not,
        // e.g. "static+foo.assetbundle" becomes "static+foo".
        int index = name.IndexOf(".assetbundle");
        if (index != -1) bundlename = name.Substring(0, index);

        if (success)
        {
            // Completions of bundles this state did not request are ignored on success.
            if (cachingPreOpenBundle.Contains(bundlename))
            {
                cachingPreOpenBundle.Remove(bundlename);
                RefreshCurrentProgress();
                // The next request is chained here one-for-one, which keeps the number in flight
                // constant until the stack runs out.
                if (preopenversionlist.Count > 0)
                {
                    string tmpbundlename = preopenversionlist.Pop();
                    cachingPreOpenBundle.Add(tmpbundlename);
                    BundleManager.Instance.CacheBundle(tmpbundlename);
                }
                else if (cachingPreOpenBundle.Count == 0)
                {
                    Finish();
                }
            }
        }
        else
        {
            string enterbtn = I2.Loc.ScriptLocalization.Get("network_error_try_again_button", true);
            string pDescription = I2.Loc.ScriptLocalization.Get("network_error_description", true);
            // The failed bundle stays in cachingPreOpenBundle, so a later successful retry resumes
            // the chain through the branch above.
            NetWorkDetector.Instance.RetryTip(() =>
            {
                BundleManager.Instance.CacheBundle(bundlename);
            }, enterbtn, pDescription);
        }
    }

    private void RefreshCurrentProgress()
    {
        // Fraction of names already popped, e.g. total 10 with 4 left gives 0.6. This counts
        // requests still in flight as done.
        float barValue = 1f - ((float)preopenversionlist.Count) / total;

        float installVal = SplashDataConfig.GetValue(SplashDataConfig.Phase.LoadPreUI);
        float targetVal = SplashDataConfig.GetValue(CurrentPhase);

        // Maps that fraction into the range between the LoadPreUI and current phase values, e.g.
        // 0.5 + (0.7 - 0.5) * 0.6 = 0.62. The next line caps it at the phase value.
        float downLoadValue = installVal + (targetVal - installVal) * barValue;

        float val = SplashDataConfig.GetValue(CurrentPhase);
        if (downLoadValue > val) downLoadValue = val;

        RefreshProgress(downLoadValue);
    }

    protected override void RefreshProgress(float value)
    {
        string formatStr = string.Empty;

        // With nothing to cache, total is 0 and no counter is shown. Otherwise, e.g. total 10 with
        // 4 left, the text ends in " 6/10".
        if (total > 0)
        {
            formatStr = string.Format(" {0}/{1}", total - preopenversionlist.Count, total);
        }
        Preloader.SplashScreen(
            SplashDataConfig.GetTipFromPhaseKey(CurrentPhase) + formatStr,
            value
            );
    }
    
    private void InitPreOpenList()
    {
        foreach (KeyValuePair<string, string> versiondata in VersionManager.Instance.Newversionlist)
        {
            if (versiondata.Key.Contains("static+"))
            {
                // Keys with "static+" are expected to contain ".assetbundle"; IndexOf would return
                // -1 otherwise and Substring would throw.
                string bundlename = versiondata.Key.Substring(0, versiondata.Key.IndexOf(".assetbundle"));
                if (!LoadBundlesState.preloadBundle.Contains(bundlename) && !LoadLocalizationState.localizeBundle.Contains(bundlename))
                {
                    preopenversionlist.Push(bundlename);
                }
            }
        }
        // Fixed here as the denominator for all later progress values.
        total = preopenversionlist.Count;
    }
    private HashSet<string> cachingPreOpenBundle = new HashSet<string>();
    //根据线程数量加载
    private void BeginUpdatePreOpenBundle()
    {
        for (int j = 0; j < maxthread; j++)
        {
            if (preopenversionlist.Count > 0)
            {
                string bundlename = preopenversionlist.Pop();
                cachingPreOpenBundle.Add(bundlename);
                BundleManager.Instance.CacheBundle(bundlename);
            }
            else
            {
                break;
            }
        }
    }

    protected override void Finish()
    {
        // Guards against a second Finish, since both the last completion and Prepare can call it.
        if (IsDestroy) return;

        base.Finish();

        BundleManager.Instance.onBundleLoaded -= OnBundleLoadFinished;

        CheckCanStart();
    }

    private void SpeedUpUpdating()
    {
        // Adds CACHE_BUNDLE_COUT_FRAME - 1 requests to the one already in flight. Because each
        // completion then chains one more, that many stay in flight from the cinematic's end
        // onward.
        for (int j = 0; j < SplashDataConfig.CACHE_BUNDLE_COUT_FRAME - 1; j++)
        {
            if (preopenversionlist.Count > 0)
            {
                string bundlename = preopenversionlist.Pop();
                cachingPreOpenBundle.Add(bundlename);
                BundleManager.Instance.CacheBundle(bundlename);
            }
            else
            {
                break;
            }
        }
    }

    private void CheckCanStart()
    {
        if (!_isInitLoader)
        {
            _isInitLoader = true;
            CheckSkip();
            AddLoaderObserer();
            ImmediatelyLoader();

            // Removing before adding keeps Process from being registered twice.
            Oscillator.Instance.updateEvent -= Process;
            Oscillator.Instance.updateEvent += Process;
        }

        // canStartGame acts as a two-party latch: the first of cinematic end and Finish sets it,
        // and the second starts the game.
        if (GameEngine.Instance.canStartGame)
        {
            GameEngine.Instance.StartGame();
        }
        else
        {
            GameEngine.Instance.canStartGame = true;
        }
    }

    private void Process(double time)
    {
        if (GameEngine.IsReady() && _requireLoadFinish)
        {
            // Counts down only on frames where the engine is ready and the responses are in, e.g.
            // delay 2 lets two such frames pass and acts on the third.
            if (delay <= 0)
            {
                if (Oscillator.IsAvailable)
                {
                    Oscillator.Instance.updateEvent -= Process;
                }
                UI.UIManager.inst.splashScreen.Hide();
                Clear();
                Preloader.OnPreOpenFinish();
            }
            else
            {
                delay--;
            }
        }
    }
    private void CheckSkip()
    {
        // An unfinished tutorial means any single observed response is enough. A finished tutorial
        // with city level below 6 means the integral activity response alone is enough. Otherwise
        // both are needed.
        bool finishTutorial = TutorialManager.Instance.CheckTutorialIsFinish();
        if (!finishTutorial)
        {
            isSkipAll = true;
        }
        else
        {
            isSkipAll = false;
            isSkipIAP = PlayerData.inst.playerCityData.level < 6;
        }
    }
    private bool CheckTutorial()
    {
        if (NewTutorial.skipTutorial)
        {
            return false;
        }
        else
        {
            string result = string.Empty;
            result = NewTutorial.Instance.GetRecordPoint("beginner");

            return "finished" != result;
        }
    }
    private void Clear()
    {
        _requireLoadFinish = false;
        _count = 0;
    }
    private void SendLoader()
    {
        RequestManager.inst.SendLoader("PVP:getWatchTowerEvents", Utils.Hash(
            "uid", PlayerData.inst.uid
        ), (bool ret, object data) => {
            // Watchtower data is initialized only when the request succeeded and the engine is
            // ready at the time of the reply.
            if (GameEngine.IsReady() && ret)
            {
                WatchtowerUtilities.Init();
            }
        }, true, false);
        RequestManager.inst.SendLoader("sevenDays:loadSevenDays", null, null, true, false);
        ActivityManager.Intance.CheckPersonalActivity();
        PlayerData.inst.allianceWarManager.OnGameModeReady();
        PlayerData.inst.allianceTechManager.OnGameModeReady();
        PaymentManager.Instance.GetPayStatus();
        MarksmanPayload.Instance.Initialize();
        IapRebatePayload.Instance.Initialize();
        RebateByRechargePayload.Instance.Initialize();
        SuperLoginPayload.Instance.Initialize();
        KingdomBuffPayload.Instance.Initialize();
        LotteryDiyPayload.Instance.Initialize();
        DicePayload.Instance.Initialize();
        TradingHallPayload.Instance.Initialize();
        AnniversaryIapPayload.Instance.Initialize();
        AccountManager.Instance.LogUserInfo();
        AccountManager.Instance.SyncAccountBindData(null);
        AllianceManager.Instance.OnGameModeReady();
        HeroCardUtils.LoadHeroCardDataByLoader();

        //IAP活动 因为要在首页弹出来 也需要预加载

        PitExplorePayload.Instance.SyncAbyssInfo();
        SubscriptionSystem.Instance.RequestSubscribeDataNonBlock();
        IAPDailyRechargePackagePayload.Instance.Initialize();

        AnniversaryManager.Instance.Initialize();
        AuctionHelper.Instance.Initialize();
        ChatAndMailConstraint.Instance.Initialize();
        MerlinTrialsPayload.Instance.Initialize();
        RoulettePayload.Instance.Initialize();
        AllianceWarPayload.Instance.Initialize();

        MerlinTowerPayload.Instance.Initialize();
        ValhallaPayload.Instance.Initialize();

        OfflineVerificationPayload.Instance.Initialize();
        GloryCallbackActivityPayload.Instance.Initialize();

        ChapelPayload.Instance.Initialize();
    }
    private void ImmediatelyLoader()
    {
        ActivityManager.Intance.OnGameModeReady();
        IAPStorePackagePayload.Instance.Initialize();
    }
    private void AddLoaderObserer()
    {
        RequestManager.inst.AddObserver("activity:getIntegralActivityState", OnLoadCallBack);
        RequestManager.inst.AddObserver("Player:getIapPackage", OnLoadCallBack);
    }
    private void RemoveLoaderObserer()
    {
        RequestManager.inst.RemoveObserver("activity:getIntegralActivityState", OnLoadCallBack);
        RequestManager.inst.RemoveObserver("Player:getIapPackage", OnLoadCallBack);
    }
    /// <summary>
    /// Every response is counted first, so with isSkipIAP the other action can still complete the
    /// wait by reaching _max.
    /// </summary>
    private void OnLoadCallBack(string action, bool result)
    {
        _count++;
        if (isSkipAll)
        {
            RequiredLoadFinish();
            return;
        }
        if (_max == _count)
        {
            RequiredLoadFinish();
            return;
        }
        //没有通关教程，跳过完毕需要的回包数量-1
        if (isSkipIAP && action == "activity:getIntegralActivityState")
        {
            RequiredLoadFinish();
            return;
        }
    }
    private void RequiredLoadFinish()
    {
        // Observers are removed first, so later responses no longer reach OnLoadCallBack and the
        // follow-up loaders are sent once.
        RemoveLoaderObserer();
        SendLoader();
        _requireLoadFinish = true;
    }
}
