/*
 * Caches a fixed list of bundles through BundleManager, or finishes at once when assets are not
 * loaded from bundles. Prepare pushes the unique names onto a stack and subscribes to the
 * Oscillator secondEvent tick and to bundle load and download events. Each tick eases the progress
 * bar toward this phase's value and starts caches until the number in flight reaches the cap. Load
 * callbacks lower that count, record progress and collect failures. Once the stack is empty,
 * failures go to an auto-retry task. When that task is spent, a retry prompt pauses the state
 * until the player answers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UI;
using I2.Loc;
using Ixnelix.Foundation;

public class LoadBundlesState : LoadBaseState
{
    /// <summary>
    /// A stack pops the last name pushed first, so the final entries here are requested first.
    /// </summary>
    public  static List<string> preloadBundle = new List<string>()
    {      
        "static+basic_common",
        "static+scene_ui",
        "static+basic_gui2",
        "static+ui_pre",
        "static+ui_1",
        "static+troops",
        "static+kingdom_tiles",
        "static+kingdom_buildings",
        "static+sfx",
        "static+vfx",
        "static+missiles",
        "static+citybg",
        "static+citybase",
        "static+citybuildings",
        "static+walls",
        "static+common_mat"
    };

    /// <summary>
    /// Names still to be requested; filled in Prepare and refilled by RetryCache.
    /// </summary>
    private Stack<string> bundleNames;

    /// <summary>
    /// Names that reported failure, possibly with an extension that RetryCache strips.
    /// </summary>
    private List<string> failBundleNames = new List<string>();
    /// <summary>
    /// Successful loads; Finish runs when this equals total.
    /// </summary>
    private int COMPLETE_COUNT = 0;

    /// <summary>
    /// Handle of the TaskManager auto-retry task; -1 means none exists.
    /// </summary>
    private int taskId = -1;

    /// <summary>
    /// Caches requested but not yet answered, held below SplashDataConfig.CACHE_BUNDLE_COUT_FRAME
    /// on each tick.
    /// </summary>
    private int current = 0;
    /// <summary>
    /// Number of unique names pushed in Prepare, kept as a float so it divides progress directly.
    /// </summary>
    private float total = 0f;

    /// <summary>
    /// Loader batches of bundles that began downloading, polled for partial progress and dropped on
    /// success.
    /// </summary>
    private Dictionary<string, LoaderBatch> bundleBatch;
    /// <summary>
    /// Names this state requested; download events for any other bundle are ignored.
    /// </summary>
    private Dictionary<string, bool> currentBundles;
    private Dictionary<string, float> bundleProgress;

    /// <summary>
    /// Set while the retry prompt is up, so CheckFailList does nothing until OnRetry clears it.
    /// </summary>
    private bool pause = false;

    public LoadBundlesState(int step) : base(step)
    {
        bundleProgress = new Dictionary<string, float>();
        bundleBatch = new Dictionary<string, LoaderBatch>();
        currentBundles = new Dictionary<string, bool>();
    }

    public override string Key
    {
        get { return "LoadBundlesState"; }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get { return SplashDataConfig.Phase.LoadBundles; }
    }

    protected override void Prepare()
    {
        base.Prepare();
        // Without bundle loading nothing is cached, and no handlers are attached.
        if (!AssetManager.IsLoadAssetFromBundle)
        {
            Finish();
            return;
        }

        AddCacheEventHalder();

        bundleNames = new Stack<string>();
        total = 0;

        foreach (string name in preloadBundle)
        {
            // A name listed twice is pushed and counted once, so total matches the number of
            // successes expected.
            if (!bundleNames.Contains(name))
            {
                total++;
                bundleNames.Push(name);
            }

            if (!currentBundles.ContainsKey(name))
            {
                currentBundles.Add(name, true);
            }
        }
    }

    private void AddCacheEventHalder()
    {
        Oscillator.Instance.secondEvent += UpdateEventHandler;
        BundleManager.Instance.onBundleLoaded += OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload += OnBunlderStartDownload;
    }

    private void RemoveCacheEventHalder()
    {
        // The Oscillator may already be gone during teardown.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= UpdateEventHandler;
        }
        BundleManager.Instance.onBundleLoaded -= OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload -= OnBunlderStartDownload;
    }

    protected override void OnDispose()
    {
        RemoveCacheEventHalder();
    }

    void OnBunlderStartDownload(string bunldName, LoaderBatch batch)
    {
        if(!currentBundles.ContainsKey(bunldName)){
            return;
        }
        bundleBatch[bunldName] = batch;
    }

    private void UpdateEventHandler(int t)
    {
        float t1 = SplashDataConfig.GetValue(CurrentPhase);
        // Each tick moves the shared bar value 2% of the remaining distance; easing from 0 toward
        // 1 gives 0.02, then 0.0396.
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, t1, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);

        // Failures are handled only after every queued name has been requested.
        if (bundleNames == null || bundleNames.Count == 0)
        {
            CheckFailList();
        }
        else
        {
            while (current < SplashDataConfig.CACHE_BUNDLE_COUT_FRAME && bundleNames.Count > 0)
            {
                current++;
                string bundleName = bundleNames.Pop();
                BundleManager.Instance.CacheBundle(bundleName);
            }
        }
    }

    private void OnBundleLoadFinished(String name, bool success)
    {
        // Replies for bundles this state did not request are ignored.
        int dotIndex = name.IndexOf('.');
        string listedName = dotIndex > -1 ? name.Substring(0, dotIndex) : name;
        if (!currentBundles.ContainsKey(listedName))
        {
            return;
        }
        // Every reply, success or failure, frees a slot for the next tick.
        current--;
        if (success)
        {
            COMPLETE_COUNT++;
            bundleProgress[name] = 1f;
            if (bundleBatch.ContainsKey(name))
            {
                bundleBatch.Remove(name);
            }
            RefreshCurrentProgress();
            if (COMPLETE_COUNT == total)
            {
                Finish();
            }
        }
        else
        {
            // A failed name adds nothing to bundleProgress until a later success sets it to 1.
            failBundleNames.Add(name);
        }
    }

    private void CheckFailList()
    {
        if(pause){
            return;
        }

        if (failBundleNames.Count > 0)
        {
            // The first pass creates the task with RetryCache as its handler; later passes call
            // SetAutoRetryTask with false on the existing handle.
            if(taskId < 0){
                AutoRetryTask ctask = new AutoRetryTask();
                ctask.ExecuteHandler = RetryCache;
                taskId = TaskManager.Instance.Execute(ctask);
            }else{
                TaskManager.Instance.SetAutoRetryTask(taskId, false);
            }

            bool isFinish = TaskManager.Instance.IsFinish(taskId);
            // Once the task reports finished, its automatic retries are spent: the handle resets
            // and a localized prompt appears whose callback is OnRetry.
            if(isFinish){
                taskId = -1;
                pause = true;
                String title = ScriptLocalization.Get("data_error_title", true);
                String description = ScriptLocalization.Get("data_error_loading2_description", true);
                NetWorkDetector.Instance.RetryTip(OnRetry, title, description);
            }
        }
    }

    private void OnRetry(){
         pause = false;
         RetryCache();
    }

    private void RetryCache()
    {
        for(int i = 0, length = failBundleNames.Count; i < length; i++){
            string name = failBundleNames[i];
            // Cuts at the first dot, so "static+sfx.assetbundle" becomes "static+sfx", the name
            // first requested.
            int lastIndex = name.IndexOf('.');
            if(lastIndex > -1){
                name = name.Substring(0, lastIndex);
            }
            if(!string.IsNullOrEmpty(name)){
                bundleNames.Push(name);
            }
        }
        failBundleNames.Clear();
    }

    private void RefreshCurrentProgress()
    {
        // Maps bundle progress onto the span from the BunldeInfoVersion phase value to this
        // phase's value, capped at the latter; with 0.6 and 0.8 and half done, v is 0.7.
        float t = GetBunldeProgress();
        float minv = SplashDataConfig.GetValue(SplashDataConfig.Phase.BunldeInfoVersion);
        float maxv = SplashDataConfig.GetValue(CurrentPhase);
        float v = minv + (maxv - minv) * t;
        float c = SplashDataConfig.GetValue(CurrentPhase);
        if(v > c){
            v = c;
        }
        RefreshProgress(v / c);
    }

    protected override void RefreshProgress(float value)
    {
        string txt = string.Empty;
        if (total > 0)
        {
            txt = string.Format(" {0}/{1}", COMPLETE_COUNT, total);
        }
        // The bar receives the phase value times value; the label gets the phase tip plus a count
        // such as " 3/16" whenever total is positive.
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase) + txt, SplashDataConfig.GetValue(CurrentPhase) * value);
    }

    private float GetBunldeProgress()
    {
        float progress = 0;
        // Live batch progress is copied first for bundles still downloading, then every entry is
        // summed and divided by total; bundles never started count as 0.
        foreach(var item in bundleBatch){
            var batch = item.Value;
            bundleProgress[item.Key] = batch.Progress;
        }
        foreach(var item in bundleProgress){
            progress += item.Value;
        }
        progress /= total;
        return progress;
    }

    protected override void Finish()
    {
        if (IsDestroy)
            return;

        base.Finish();

        RefreshProgress();
        TaskManager.Instance.SetAutoRetryTask(taskId, true);
        taskId = -1;
        Preloader.OnLoadBundlesFinish();

        currentBundles.Clear();
        // This is also reached from Prepare before any handler was added; removing an unattached
        // handler from a C# event has no effect.
        RemoveCacheEventHalder();
        BundleManager.Instance.ClearUnzipMarkCollection();

        // bundleNames is still null when Finish comes from the early return in Prepare.
        if (bundleNames!= null)
        {
            bundleNames.Clear();
        }
    }
}
