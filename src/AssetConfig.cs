using UnityEngine;

public static class AssetConfig
{
    /// <summary>
    /// Downloaded configs and bundles are kept in the app's own storage, beside the unpacked
    /// bundled configs, so a downloaded file replaces the bundled one.
    /// </summary>
    public static string BundleCacheDir
    {
        get { return Application.persistentDataPath; }
    }
}
