using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Where the client's servers are and what they told it: the gate server comes from the packaged
/// settings, everything else (config version, CDNs, API, timeouts, chat address) from the manifest
/// the gate server sends to GatewayState. Also builds the local paths the loaded files are kept at.
/// </summary>
public class NetApi
{
    public enum RTMSTATE
    {
        Disconnected,
        Connecting,
        Connected,
        AuthFail
    }

    private static NetApi _inst;

    public static NetApi inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new NetApi();
            }
            return _inst;
        }
    }

    private List<string> _configCdns = new List<string>();
    private List<string> _bundleCdns = new List<string>();
    private int _cdnIndex;
    private string _apiUrl = string.Empty;
    private string _verificationImageUrl = string.Empty;

    public NetApi()
    {
        ConfigFilesVersion = string.Empty;
        ConnectTimout = 10;
        RequestTimeout = 30;
        RTM_Status = RTMSTATE.Disconnected;
        AssetsAddrs = new List<string>();
        UpdateURL = string.Empty;
    }

    public string ConfigFilesVersion { get; private set; }

    /// <summary>
    /// The gate server's manifest as it came.
    /// </summary>
    public Hashtable Manifest { get; private set; }

    /// <summary>
    /// Seconds a connection may take.
    /// </summary>
    public int ConnectTimout { get; private set; }

    /// <summary>
    /// Seconds a load may take before it counts as failed.
    /// </summary>
    public int RequestTimeout { get; private set; }

    public RTMSTATE RTM_Status { get; set; }
    public string RTM_URL { get; set; }
    public string RtmToken { get; set; }

    /// <summary>
    /// The session token the init call hands out; sent with every later API call.
    /// </summary>
    public string Token { get; set; }

    public string AdjustTracker { get; set; }

    /// <summary>
    /// The game's Facebook page, from the gate manifest; empty when the manifest names none.
    /// </summary>
    public string FacebookURL { get; private set; }

    /// <summary>
    /// The asset servers (custom icons and the like) the manifest names under "assets_cdn"; empty
    /// when it names none.
    /// </summary>
    public List<string> AssetsAddrs { get; private set; }

    /// <summary>Where the store page for a client update is ("update_url"); empty when not given.</summary>
    public string UpdateURL { get; private set; }

    /// <summary>
    /// The gate server: the environment variable GAME_SERVER_URL when set, else runtime.server of
    /// the packaged settings. Always ends with '/'.
    /// </summary>
    public string GateUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url))
            {
                url = SettingReader.Instance.GetSettingServer();
            }
            if (!string.IsNullOrEmpty(url) && !url.EndsWith("/"))
            {
                url += "/";
            }
            return url;
        }
    }

    /// <summary>
    /// Takes the gate server's manifest. Returns false when it lacks the config version or the API
    /// address, which every later step needs.
    /// </summary>
    public bool SetManifest(Hashtable manifest)
    {
        if (manifest == null || manifest["config_version"] == null || manifest["api"] == null)
        {
            return false;
        }
        Manifest = manifest;
        ConfigFilesVersion = manifest["config_version"].ToString();
        _apiUrl = manifest["api"].ToString();
        _configCdns = ToList(manifest["config_cdn"]);
        _bundleCdns = ToList(manifest["bundle_cdn"]);
        _cdnIndex = 0;
        if (manifest["verification_image"] != null)
        {
            _verificationImageUrl = manifest["verification_image"].ToString();
        }
        if (manifest["connect_timeout"] != null)
        {
            ConnectTimout = Convert.ToInt32(manifest["connect_timeout"]);
        }
        if (manifest["request_timeout"] != null)
        {
            RequestTimeout = Convert.ToInt32(manifest["request_timeout"]);
        }
        if (manifest["rtm"] != null)
        {
            RTM_URL = manifest["rtm"].ToString();
        }
        FacebookURL = manifest["facebook"] != null ? manifest["facebook"].ToString() : string.Empty;
        AssetsAddrs = ToList(manifest["assets_cdn"]);
        UpdateURL = manifest["update_url"] != null ? manifest["update_url"].ToString() : string.Empty;
        if (manifest["payment"] != null)
        {
            // The payment server's base address, which the store wrappers add their paths to.
            PaymentManager.Instance.PaymentUrl = manifest["payment"].ToString().TrimEnd('/');
        }
        return true;
    }

    private static List<string> ToList(object value)
    {
        List<string> list = new List<string>();
        ArrayList array = value as ArrayList;
        if (array != null)
        {
            foreach (object item in array)
            {
                list.Add(item.ToString());
            }
        }
        else if (value != null)
        {
            list.Add(value.ToString());
        }
        return list;
    }

    private string Cdn(List<string> cdns)
    {
        if (cdns.Count == 0)
        {
            return string.Empty;
        }
        return cdns[_cdnIndex % cdns.Count];
    }

    /// <summary>
    /// Moves the config and bundle downloads on to the next CDN of the manifest's lists.
    /// </summary>
    public void NextCDN()
    {
        _cdnIndex++;
    }

    public string BuildConfigUrl(string file)
    {
        return Cdn(_configCdns) + file;
    }

    public string BuildBundleUrl(string file)
    {
        return Cdn(_bundleCdns) + file;
    }

    public string BuildApiUrl(string path)
    {
        return _apiUrl + path;
    }

    public string BuildVerificationImageUrl(string file)
    {
        return _verificationImageUrl + file;
    }

    /// <summary>
    /// Where the app's bundled config archive is unpacked.
    /// </summary>
    public string BuildLocalUrl(string file)
    {
        return "file://" + Path.Combine(Application.persistentDataPath, file);
    }

    /// <summary>
    /// Where downloaded files are kept.
    /// </summary>
    public string BuildLocalPath(string file)
    {
        return Path.Combine(AssetConfig.BundleCacheDir, file);
    }

    public string BuildLocalBundlePath(string file)
    {
        return Path.Combine(AssetConfig.BundleCacheDir, file);
    }

    public string BuildLocalBundleUrl(string file)
    {
        return "file://" + BuildLocalBundlePath(file);
    }
}
