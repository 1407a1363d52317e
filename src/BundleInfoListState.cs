/*
 * Downloads the bundle version list, writes it into the bundle cache directory, and then starts
 * VersionManager. The state finishes only when VersionManager reports success. If VersionManager
 * fails, a retry prompt calls RetryVersionManager, which runs Init again. If the download itself
 * fails, Retry clears the batch and queues the download again. While loading, a per-update handler
 * eases the shared progress value toward this phase's target.
 */
using System.IO;

public class BundleInfoListState : LoadBaseState
{
    public BundleInfoListState(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "BundleInfoListState";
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
        Oscillator.Instance.updateEvent += UpdateEventHandler;
    }

    private void UpdateEventHandler(double t)
    {
        float value = SplashDataConfig.GetValue(CurrentPhase);
        // Moves 2% of the remaining gap per update, so progress creeps more slowly here than in
        // the pre-UI phase's 10%.
        GameEngine.Instance.iTweenValue = UnityEngine.Mathf.Lerp(GameEngine.Instance.iTweenValue, value, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);
    }

    private void Load()
    {
        // This key is how OnAllFileFinish and SaveFile find the downloaded result.
        batch.Add("BundleVersionList.json", NetApi.inst.BuildBundleUrl("VersionList.json"), null);
        LoaderManager.inst.Add(batch);
    }

    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        base.OnAllFileFinish(batch);
        SaveFile("BundleVersionList.json", batch); 
    }

    private void SaveFile(string key, LoaderBatch batch)
    {
        var info = batch.GetResultInfo(key);
        // If the result or its data is missing, nothing is written and VersionManager is never
        // started, so this path does not finish the state.
        if (info != null && info.ResData != null)
        {
            if (!Directory.Exists(AssetConfig.BundleCacheDir))
            {
                Directory.CreateDirectory(AssetConfig.BundleCacheDir);
            }

            // The file is written under a local bundle path built from the loader's action, in the
            // directory ensured just above.
            WriteFile(NetApi.inst.BuildLocalBundlePath(info.Action), info.ResData);

            if (key == "BundleVersionList.json")
            {
                var jsondata = Utils.ByteArray2String(info.ResData);
                Utils.Json2Object(jsondata, true);
                RetryVersionManager();
            }
        }
    }

    void OnVersionLoadFinished(bool success)
    {
        // Unsubscribed on every result because RetryVersionManager subscribes again before each
        // Init. This keeps exactly one handler attached per attempt.
        VersionManager.Instance.onVersionLoadFinished -= OnVersionLoadFinished;
        if (success)
        {
            // A success arriving after the state was marked failed does not finish it.
            if (!IsFail)
            {
                Finish();
            }
        }
        else
        {
            var title = I2.Loc.ScriptLocalization.Get("data_error_title", true);
            var info = I2.Loc.ScriptLocalization.Get("data_error_version_description", true);
            NetWorkDetector.Instance.RetryTip(RetryVersionManager, title, info);
        }
    }

    private void RetryVersionManager()
    {
        // Init runs only if the version list was written successfully. Otherwise the retry
        // prompt's callback does nothing.
        if (WriteFileSuccess)
        {
            VersionManager.Instance.onVersionLoadFinished += OnVersionLoadFinished;
            VersionManager.Instance.Init();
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
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }

        Preloader.OnBundleVerListFinish();
    }
}
