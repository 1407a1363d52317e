using System.IO;
using UnityEngine;

/// <summary>
/// The device cache of players' custom icons downloaded from the asset server: one file per icon
/// under persistentDataPath/CustomIconCache.
/// </summary>
public class CustomIconCache
{
    /// <summary>Beyond this many bytes the whole cache is dropped.</summary>
    private const long MAX_CACHE_SIZE = 50L * 1024 * 1024;

    private static string CacheDirectory
    {
        get { return Path.Combine(Application.persistentDataPath, "CustomIconCache"); }
    }

    /// <summary>Deletes the cached icons when they have grown past MAX_CACHE_SIZE.</summary>
    public static void TryClearCache()
    {
        string dir = CacheDirectory;
        if (!Directory.Exists(dir))
        {
            return;
        }

        long size = 0;
        foreach (string file in Directory.GetFiles(dir))
        {
            size += new FileInfo(file).Length;
        }
        if (size > MAX_CACHE_SIZE)
        {
            Directory.Delete(dir, true);
        }
    }
}
