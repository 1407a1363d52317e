/*
 * Lazily created singleton that starts asynchronous asset loads by name and reports each
 * successful load through one shared callback, passing the requested name with the loaded asset.
 */
using System;
using UnityEngine;

public class AssetPreloadManager
{
    private static AssetPreloadManager _instance;

    public static AssetPreloadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetPreloadManager();
            }
            return _instance;
        }
    }

    public Action<string, object> onAssetPreloadFinished;

    public void PreloadAsset(string name)
    {
        AssetManager.Instance.LoadAsync(name,(asset, isLoaded) =>
        {
            // A failed load fires no callback, and nothing else reports it.
            if(isLoaded && onAssetPreloadFinished != null)  
            {
                onAssetPreloadFinished(name, asset);
            }
        });
    }

}
