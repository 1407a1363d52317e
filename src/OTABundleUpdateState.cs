/*
 * Caches every "ota+" bundle in VersionManager.Instance.Newversionlist, one at a time in priority
 * order. InitOTAList cuts the ".assetbundle" suffix and gets a stack from OTABundleUpdateHelper
 * with the highest priority on top. BeginUpdateOTABundle starts up to maxthread caches, or finishes
 * at once when the stack is empty. Each load of a tracked name, successful or not, starts the next
 * popped one, and the state finishes when both the stack and the in-flight set are empty.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;

public class OTABundleUpdateState : LoadBaseState
{
    /// <summary>
    /// How many caches run at once.
    /// </summary>
    private const int maxthread = 1;
    Stack<string> otaversionStack = new Stack<string>();
    /// <summary>
    /// Names in flight, without the suffix.
    /// </summary>
    HashSet<string> cachingOtaBundle = new HashSet<string>();
    private int startTime = 0;
    public OTABundleUpdateState(int step) : base(step)
    {
    }

    public override string Key
    {
        get { return "OTABundleUpdateState"; }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get { return SplashDataConfig.Phase.OTAUpdate; }
    }


    protected override void Prepare()
    {
        base.Prepare();
        // Subscribed before the bundle check, so the early Finish also removes it.
        BundleManager.Instance.onBundleLoaded += OnBundleLoadFinished;
        if (!AssetManager.IsLoadAssetFromBundle)
        {
            Finish();
            return;
        }

        InitOTAList();

        BeginUpdateOTABundle();
    }

    private void OnBundleLoadFinished(String name, bool success)
    {
        // A failed load frees its slot too, so the queue goes on and the state can finish.
        var shortName = name;
        // The reported name may carry ".assetbundle"; it is cut to match the set.
        var lastIndex = name.IndexOf(".assetbundle");
        if (lastIndex != -1)
        {
            shortName = name.Substring(0, lastIndex);
        }
        if (cachingOtaBundle.Contains(shortName))
        {
            cachingOtaBundle.Remove(shortName);
            if (otaversionStack.Count > 0)
            {
                var bundleName = otaversionStack.Pop();
                cachingOtaBundle.Add(bundleName);
				BundleManager.Instance.CacheBundle(bundleName);
            }
            else if (cachingOtaBundle.Count == 0)
            {
                Finish();
            }
        }
    }

  
    private void InitOTAList()
    {
        //初始化列表
		List<string> orderedList = new List<string>();
		foreach (var kv in VersionManager.Instance.Newversionlist)
		{
			if (kv.Key.Contains("ota+"))
			{
				// A key with "ota+" but no ".assetbundle" makes IndexOf return -1, and Substring
				// throws.
				var name = kv.Key.Substring(0, kv.Key.IndexOf(".assetbundle"));
				orderedList.Add(name);
			}
		}
        OTABundleUpdateHelper.GetOrderedOtaversionStack(orderedList, ref otaversionStack);
    }

	private void BeginUpdateOTABundle()
	{
		if (otaversionStack.Count == 0)
		{
			Finish();
			return;
		}
		for (var index = 0; index < OTABundleUpdateState.maxthread; index++)
		{
			if (otaversionStack.Count > 0)
			{
				var bundleName = otaversionStack.Pop();
                cachingOtaBundle.Add(bundleName);
                BundleManager.Instance.CacheBundle(bundleName);
			}
			else
			{
				break;
			}
		}
	}

    protected override void Finish()
    {
        if (IsDestroy)
            return;
        base.Finish();
        BundleManager.Instance.onBundleLoaded -= OnBundleLoadFinished;
    }


    private void UpdateEventHandler(double t)
    {
        if (startTime == 0)
        {
            startTime = -1;
        }
    }
}
