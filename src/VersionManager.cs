/*
 * A lazily created singleton reads a JSON object from the local bundle folder into a string map of
 * names to versions. It then raises onVersionLoadFinished, so handlers must subscribe before Init
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The bundle version list: bundle file name to version, read from the copy BundleInfoListStateNew
/// saved from the CDN.
/// </summary>
public class VersionManager
{
    private static VersionManager _instance;

    public static VersionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VersionManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Raised once per Init, with false when the file is missing, is not a JSON object, or throws
    /// while read.
    /// </summary>
    public event Action<bool> onVersionLoadFinished;

    private Dictionary<string, string> _newversionlist = new Dictionary<string, string>();

    public Dictionary<string, string> Newversionlist
    {
        get { return _newversionlist; }
    }

    /// <summary>
    /// Reads the saved list and reports through onVersionLoadFinished whether it could.
    /// </summary>
    public void Init()
    {
        bool success = false;
        string path = NetApi.inst.BuildLocalBundlePath("BundleVersionList.json");
        try
        {
            Hashtable list = File.Exists(path) ? Utils.Json2Object(File.ReadAllText(path), true) as Hashtable : null;
            if (list != null)
            {
                // Filled apart and swapped in whole, so a failed read keeps the previous map.
                Dictionary<string, string> versions = new Dictionary<string, string>();
                foreach (DictionaryEntry entry in list)
                {
                    // Null values are stored as empty strings.
                    versions[entry.Key.ToString()] = entry.Value == null ? string.Empty : entry.Value.ToString();
                }
                _newversionlist = versions;
                success = true;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("VersionManager: cannot read " + path + ": " + e.Message);
        }

        // Outside the try, so a handler that throws is not caught here.
        if (onVersionLoadFinished != null)
        {
            onVersionLoadFinished(success);
        }
    }
}
