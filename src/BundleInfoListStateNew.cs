
/// <summary>
/// Fetches the bundle version list from the bundle CDN, keeps a copy in the bundle cache and
/// initialises VersionManager from that copy.
/// </summary>
public class BundleInfoListStateNew : LoadBaseState
{
    private const string LIST_FILE = "BundleVersionList.json";

    public BundleInfoListStateNew(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "BundleInfoListStateNew";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.BunldeInfoVersion;
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        Load();
    }

    private void Load()
    {
        batch.Add(LIST_FILE, NetApi.inst.BuildBundleUrl("VersionList.json"), null);
        LoaderManager.inst.Add(batch);
    }

    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        base.OnAllFileFinish(batch);
        LoaderInfo info = batch.GetResultInfo(LIST_FILE);
        if (info == null || info.ResData == null)
        {
            return;
        }

        WriteFile(NetApi.inst.BuildLocalBundlePath(LIST_FILE), info.ResData);
        if (!WriteFileSuccess)
        {
            IsFail = true;
            ShowRetry();
            return;
        }
        InitVersionManager();
    }

    private void InitVersionManager()
    {
        VersionManager.Instance.onVersionLoadFinished += OnVersionLoadFinished;
        VersionManager.Instance.Init();
    }

    private void OnVersionLoadFinished(bool success)
    {
        VersionManager.Instance.onVersionLoadFinished -= OnVersionLoadFinished;
        if (success)
        {
            Finish();
        }
        else
        {
            string title = I2.Loc.ScriptLocalization.Get("data_error_title", true);
            string description = I2.Loc.ScriptLocalization.Get("data_error_version_description", true);
            NetWorkDetector.Instance.RetryTip(Retry, title, description);
        }
    }

    protected override void Retry()
    {
        ResetBatch();
        Load();
    }

    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        RefreshProgress();
        Preloader.OnBundleVerListFinish();
    }
}
