/*
 * Caches one localization bundle per entry in Language.Instance.Localization, each named
 * "static+localize_" plus the lowercased entry. It uses the same stack, in-flight cap and progress
 * averaging as bundle loading, but runs on the per-frame updateEvent and fills the LoadBundles
 * slot of the splash bar. On failure it shows the localized retry prompt directly, with no
 * auto-retry task or pause, and RetryCache pushes the failed names back. Finishing reports through
 * Preloader.OnLoadLocalizeBundlesFinish.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UI;
using I2.Loc;
using Ixnelix.Foundation;

public class LoadLocalizationState : LoadBaseState
{
    /// <summary>
    /// Static and appended to in Prepare; the Contains check below keeps repeated names out of the
    /// stack and out of total.
    /// </summary>
    public static List<string> localizeBundle = new List<string>();

    private Stack<string> bundleNames;

    private List<string> failBundleNames = new List<string>();
    /// <summary>
    /// Successful loads; Finish runs when this equals total.
    /// </summary>
    private int COMPLETE_COUNT = 0;
                             
    /// <summary>
    /// Caches requested but not yet answered, held below SplashDataConfig.CACHE_BUNDLE_COUT_FRAME
    /// each frame.
    /// </summary>
    private int current = 0;
    private float total = 0f;

    private Dictionary<string, LoaderBatch> bundleBatch;
    private Dictionary<string, bool> currentBundles;
    private Dictionary<string, float> bundleProgress;

    public LoadLocalizationState(int step) : base(step)
    {
        bundleProgress = new Dictionary<string, float>();
        bundleBatch = new Dictionary<string, LoaderBatch>();
        currentBundles = new Dictionary<string, bool>();
    }

    public override string Key
    {
        get { return "LoadLocalizationState"; }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        // Uses the LoadBundles phase, so bar value and tip text match bundle loading.
        get { return SplashDataConfig.Phase.LoadBundles; }
    }

    protected override void Prepare()
    {
        base.Prepare();
        // Without bundle loading no handlers are attached and no names are built.
        if (!AssetManager.IsLoadAssetFromBundle)
        {
            Finish();
            return;
        }

        AddCacheEventHalder();

        foreach (string l in Language.Instance.Localization)
            localizeBundle.Add("static+localize_" + l.ToLower());

        bundleNames = new Stack<string>();
        total = 0;

        foreach (string name in localizeBundle)
        {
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
        Oscillator.Instance.updateEvent += UpdateEventHandler;
        BundleManager.Instance.onBundleLoaded += OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload += OnBunlderStartDownload;
    }

    private void RemoveCacheEventHalder()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
        BundleManager.Instance.onBundleLoaded -= OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload -= OnBunlderStartDownload;
    }

    void OnBunlderStartDownload(string bunldName, LoaderBatch batch)
    {
        if (!currentBundles.ContainsKey(bunldName))
        {
            return;
        }
        // Only bundles this state requested are tracked for partial progress.
        bundleBatch[bunldName] = batch;
    }

    private void UpdateEventHandler(double t)
    {
        float t1 = SplashDataConfig.GetValue(CurrentPhase);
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
        int dot = name.IndexOf('.');
        if (!currentBundles.ContainsKey(name) && !currentBundles.ContainsKey(dot > -1 ? name.Substring(0, dot) : name))
        {
            return;
        }
        // Every reply frees a slot for the next frame's requests.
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
            // A failed bundle adds nothing to progress until a later success sets it to 1.
            failBundleNames.Add(name);
        }
    }

    private void CheckFailList()
    {
        // Checked every frame while the stack is empty; only a non-empty failure list shows the
        // prompt, whose callback is RetryCache.
        if (failBundleNames.Count > 0)
        {
            String title = ScriptLocalization.Get("data_error_title", true);
            String description = ScriptLocalization.Get("data_error_loading2_description", true);
            NetWorkDetector.Instance.RetryTip(RetryCache, title, description);
        }
    }


    private void RetryCache()
    {
        for (int i = 0, length = failBundleNames.Count; i < length; i++)
        {
            string name = failBundleNames[i];
            // Cuts at the first dot so the pushed name matches the one first requested.
            int lastIndex = name.IndexOf('.');
            if (lastIndex > -1)
            {
                name = name.Substring(0, lastIndex);
            }
            bundleNames.Push(name);
        }
        failBundleNames.Clear();
    }

    private void RefreshCurrentProgress()
    {
        // Maps progress onto the span from the BunldeInfoVersion phase value to this phase's
        // value, capped at the latter.
        float t = GetBunldeProgress();
        float minv = SplashDataConfig.GetValue(SplashDataConfig.Phase.BunldeInfoVersion);
        float maxv = SplashDataConfig.GetValue(CurrentPhase);
        float v = minv + (maxv - minv) * t;
        float c = SplashDataConfig.GetValue(CurrentPhase);
        if (v > c)
        {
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
        // The bar receives the phase value times value; the label adds a count such as " 1/2"
        // whenever total is positive.
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase) + txt, SplashDataConfig.GetValue(CurrentPhase) * value);
    }

    private float GetBunldeProgress()
    {
        float progress = 0;
        // Live batch progress is copied in, then all entries are summed and divided by total;
        // unstarted bundles count as 0.
        foreach (var item in bundleBatch)
        {
            var batch = item.Value;
            bundleProgress[item.Key] = batch.Progress;
        }
        foreach (var item in bundleProgress)
        {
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
        Preloader.OnLoadLocalizeBundlesFinish();

        currentBundles.Clear();
        // Also reached from Prepare's early return, where removing unattached handlers has no
        // effect.
        RemoveCacheEventHalder();
        BundleManager.Instance.ClearUnzipMarkCollection();

        // bundleNames is still null when Finish comes from the early return in Prepare.
        if (bundleNames != null)
        {
            bundleNames.Clear();
        }
    }
}
