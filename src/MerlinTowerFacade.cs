/*
 * Enters and leaves the tower game mode, and owns the MerlinTowerSystem that exists while in it.
 * RequestEnter closes open UI, asks BundleManager to cache the mode's bundles and shows a loading
 * screen whose progress comes from the list of bundles still pending. OnBundleLoaded shrinks that
 * list, and when loading finishes the game mode switches. RequestExit switches back to city mode
 * behind a cloud cover. OnEnter builds the system from its prefab and OnExit shuts it down and
 * destroys it, so OnReset does nothing until OnEnter has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UI;
using MerlinTower;
using Hashtable = System.Collections.Hashtable;


public static class MerlinTowerFacade 
{
    private const string EXTENSION = ".assetbundle";

    public static MerlinTowerSystem _merlinTowerSystem = null;
    /// <summary>
    /// Set on every RequestEnter call, even when the game is already in tower mode.
    /// </summary>
    public static long RequestEnterMineIndex = 0;

    /// <summary>
    /// Bundle names still waiting to load, stored without the extension; this list drives the
    /// loading-screen progress.
    /// </summary>
    private static List<string> AllOtaBundles = new List<string>();
    private static readonly string[] RequiredOatBundleNames = new string[] {

        "ota+merlin_tower",
        "ota+merlin_tower_monster",
        "ota+merlin_tower_floor",

    };

    public static void OnBundleLoaded(string bundleName, bool success) {
        if (success) {

            // Names arrive with the extension, so it is stripped before matching the pending list.
            // A failed bundle is only logged and stays pending.
            bundleName = bundleName.Replace(EXTENSION, string.Empty);
            if (AllOtaBundles.Contains(bundleName)) {
                AllOtaBundles.Remove(bundleName);
            }
            
        } else {

            Debug.LogError(string.Format("cache asset bundle failed: {0}", bundleName));
        }


    }

    public static void RequestEnter(bool needOpenBattlLog = false, long mineIndex = 0) {
        
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();

        RequestEnterMineIndex = mineIndex;

        // Already being in tower mode skips the whole load, leaving only the UI closed and the
        // mine index stored.
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.MerlinTowerMode) {

            AllOtaBundles.Clear();
            // When assets do not come from bundles the pending list stays empty, so the progress
            // callback returns 1.0 at once.
            if ( AssetManager.IsLoadAssetFromBundle ) {

                AllOtaBundles.AddRange(RequiredOatBundleNames);
            }

            // cache ota bundle
            BundleManager.Instance.onBundleLoaded += OnBundleLoaded;

            foreach (var bundleName in RequiredOatBundleNames) {

                BundleManager.Instance.CacheBundle(bundleName);
            }

            LoadingScreen.Instance.Show(2, delegate () 
            {

                if (AllOtaBundles.Count <= 0) {
                    
                    return 1.0f;

                } else {

                    // With 3 required bundles: 3 pending gives 1 - 2/3 - 0.1 ≈ 0.23, 2 pending
                    // gives ≈ 0.57, 1 pending gives 0.9, and an empty list gives 1.0.
                    return 1.0f - (float)(AllOtaBundles.Count - 1) / RequiredOatBundleNames.Length - 0.1f;
                }

            }, () => {

                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.MerlinTowerMode;

                if (needOpenBattlLog) {
                    
                    MerlinTower.MerlinTowerWarLogPop.Parameter parameter = new MerlinTower.MerlinTowerWarLogPop.Parameter();
                    parameter.PageIndex = 1;

                    UIManager.inst.OpenPopup("MerlinTower/MerlinTowerWarLogPop", parameter);
                }

                // Unsubscribing here means OnBundleLoaded tracks bundles only during this one
                // load; a later RequestEnter subscribes again.
                BundleManager.Instance.onBundleLoaded -= OnBundleLoaded;

            });

            LoadingScreen.Instance.SetTip(Utils.XLAT("load_scene_tip"));
            LoadingScreen.Instance.MarkHide();
        }
    }

    public static void RequestExit() {
        
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.MerlinTowerMode) {
            
            // The mode switches to CityMode only inside the cloud cover's callback.
            UIManager.inst.Cloud.CoverCloud(delegate {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            });
        }
    }

    public static void OnEnter() {
        
        UnityEngine.Object obj = AssetManager.Instance.Load("Prefab/MerlinTower/MerlinTowerSystem");
        
        GameObject towerSystemGo = GameObject.Instantiate(obj) as GameObject;
        
        _merlinTowerSystem = towerSystemGo.GetComponent<MerlinTowerSystem>();
        _merlinTowerSystem.Setup();
    }

    public static void OnExit() {
        
        // Unity's object test also treats a destroyed system as absent.
        if (_merlinTowerSystem) {
            
            _merlinTowerSystem.Shutdown();
            GameObject.Destroy(_merlinTowerSystem.gameObject);
            _merlinTowerSystem = null;
        }

        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();

    }
    
    public static void OnReset()
    {
        if (_merlinTowerSystem)
        {
            _merlinTowerSystem.EnterTower();
        }    
    }
}
