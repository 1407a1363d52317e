using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public static class SharpZipUtil
{
    /// <summary>
    /// Unpacks a zip archive into a folder. Returns false, with the reason in error, when the
    /// archive is missing or cannot be read.
    /// </summary>
    public static bool UnZipFile(string zipFile, string targetDir, out string error)
    {
        error = null;
        if (!File.Exists(zipFile))
        {
            error = "no such archive: " + zipFile;
            return false;
        }
        try
        {
            new FastZip().ExtractZip(zipFile, targetDir, null);
            return true;
        }
        catch (Exception e)
        {
            error = e.Message;
            return false;
        }
    }
}
