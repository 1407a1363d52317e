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

    /// <summary>The cache file of an icon path ("12/abc.png" is kept as "12_abc.png").</summary>
    private static string GetFilePath(string url)
    {
        return Path.Combine(CacheDirectory, url.Replace('/', '_').Replace('\\', '_'));
    }

    public bool isIconCached(string url)
    {
        return !string.IsNullOrEmpty(url) && File.Exists(GetFilePath(url));
    }

    /// <summary>Keeps the downloaded bytes of the icon.</summary>
    public void doCache(string url, byte[] bytes)
    {
        Directory.CreateDirectory(CacheDirectory);
        File.WriteAllBytes(GetFilePath(url), bytes);
    }

    /// <summary>The cached icon as a texture; null when it is not cached or cannot be read.</summary>
    public Texture tryGet(string url)
    {
        if (!isIconCached(url))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(GetFilePath(url))))
        {
            Object.Destroy(texture);
            return null;
        }
        texture.name = url;
        return texture;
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
