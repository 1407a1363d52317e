/*
 * Runs the pre-UI loading phase: it clears the icon cache, requests four basic bundles, and
 * preloads a fixed list of dialog prefabs. It finishes once one preload-finished callback has been
 * counted per listed asset. While it runs, a per-frame handler eases the shared GameEngine
 * progress value toward this phase's target and redraws the progress bar. Finish and OnDispose
 * both unhook the frame handler, and OnDispose also drops the preload callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeforehandUIState : LoadBaseState
{
    /// <summary>
    /// Counts preload-finished callbacks, not distinct names. Completion is detected when it equals
    /// preloadAssets.Count.
    /// </summary>
    int preloadCount;
    List<string> preloadAssets = new List<string>()
    {
        "Prefab/UI/Dialogs/BuildingConstruction",
        "Prefab/UI/Dialogs/Construction/ConstructionSelectDlg",
        "Prefab/UI/Dialogs/Barracks/TrainTroopDlg",
        "Prefab/UI/Dialogs/QuestDlg",
    };

    public BeforehandUIState(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "BeforehandUIState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.LoadPreUI; 
        }

    }

    protected override void Prepare()
    {
        base.Prepare();

        CustomIconCache.TryClearCache();

        // Hooked before any loading starts so the progress bar animates during the bundle and
        // prefab loads.
        Oscillator.Instance.updateEvent += UpdateEventHandler;
        BundleManager.Instance.LoadBasicBundle("static+basic_common");

        BundleManager.Instance.LoadBasicBundle("static+basic_gui2");
        BundleManager.Instance.LoadBasicBundle("static+scene_ui");
        BundleManager.Instance.LoadBasicBundle("static+common_mat");

        // With an empty list no callback would ever arrive, so the state finishes immediately.
        if (preloadAssets.Count == 0)
        {
            LoadCity();
        }
        else
        {
            // Subscribed before the requests go out, so a completion reported during PreloadAsset
            // itself is still counted.
            AssetPreloadManager.Instance.onAssetPreloadFinished += OnAssetPreloadFinish;
            foreach (var item in preloadAssets)
            {
                AssetPreloadManager.Instance.PreloadAsset(item);
            } 
        }
    }

    void OnAssetPreloadFinish(string name, object obj)
    {
        preloadCount++;
        // With the four listed prefabs, the fourth callback brings the count to 4, unhooks the
        // handler and finishes.
        if (preloadAssets.Count == preloadCount)
        {
            AssetPreloadManager.Instance.onAssetPreloadFinished -= OnAssetPreloadFinish;
            LoadCity();
        }
    }

    private void LoadCity()
    {
        Finish();
    }

    private void UpdateEventHandler(double t)
    {
        float value = SplashDataConfig.GetValue(CurrentPhase);
        // Moves 10% of the remaining gap per update; for example, going from 0.5 toward a target
        // of 0.7 gives 0.52.
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, value, 0.1f);
        RefreshProgress(GameEngine.Instance.iTweenValue);
    }

    protected override void OnDispose()
    {
        AssetPreloadManager.Instance.onAssetPreloadFinished -= OnAssetPreloadFinish;
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
    }

    protected override void Finish()
    {
        // A destroyed state must not report completion to Preloader.
        if (IsDestroy)
        {
            return;
        }
        base.Finish();

        Preloader.OnLoadUIFinish();

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }

        RefreshProgress();
    }
}
