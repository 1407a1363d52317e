using System;

/// <summary>
/// Caches and loads asset bundles for the loading states. This build has no asset bundles
/// (AssetManager.IsLoadAssetFromBundle is false; the assets are in Resources/), so a bundle asked
/// for is ready at once and nothing is downloaded.
/// </summary>
public class BundleManager
{
    private static BundleManager _instance;

    public static BundleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BundleManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// A bundle name, and whether it is now cached.
    /// </summary>
    public event Action<string, bool> onBundleLoaded;

    /// <summary>
    /// Raised when a bundle has to be downloaded, with the batch that downloads it.
    /// </summary>
    public event Action<string, LoaderBatch> onBundleBeginToDownload;

    public void CacheBundle(string name)
    {
        if (onBundleLoaded != null)
        {
            onBundleLoaded(name, true);
        }
    }

    /// <summary>
    /// Basic bundles stay loaded for the whole session; without bundles their assets are always
    /// at hand in Resources/.
    /// </summary>
    public void LoadBasicBundle(string name)
    {
    }

    /// <summary>
    /// Forgets which bundles were unpacked this session; none are when there are no bundles.
    /// </summary>
    public void ClearUnzipMarkCollection()
    {
    }
}
