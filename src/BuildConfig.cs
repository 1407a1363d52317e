using UnityEngine;

public static class BuildConfig
{
    /// <summary>
    /// Where the app carries its bundled config archive.
    /// </summary>
    public static string CONFIG_CACHE_FOLDER
    {
        get { return Application.streamingAssetsPath; }
    }
}
