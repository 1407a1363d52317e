using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets by path. This build carries its assets in Resources/, not in asset
/// bundles. Asynchronous loads complete on the next frame, as they never do at once in Unity.
/// </summary>
public class AssetManager : MonoBehaviour
{
    /// <summary>
    /// False: no asset bundles are built for this client, so the loading states have none to
    /// cache.
    /// </summary>
    public static bool IsLoadAssetFromBundle
    {
        get { return false; }
    }

    private static AssetManager _instance;

    public static AssetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AssetManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AssetManager>();
            }
            return _instance;
        }
    }

    private class Request
    {
        public string path;
        public Type type;
        public Action<UnityEngine.Object, bool> callback;
    }

    /// <summary>
    /// Loaded assets by path and type, kept until UnLoadAsset.
    /// </summary>
    private readonly Dictionary<string, UnityEngine.Object> _assets = new Dictionary<string, UnityEngine.Object>();
    private readonly List<Request> _requests = new List<Request>();

    public UnityEngine.Object Load(string path)
    {
        return HandyLoad(path, null);
    }

    public UnityEngine.Object HandyLoad(string path)
    {
        return HandyLoad(path, null);
    }

    public UnityEngine.Object HandyLoad(string path, Type type)
    {
        string key = type == null ? path : path + "|" + type.FullName;
        UnityEngine.Object asset;
        if (!_assets.TryGetValue(key, out asset) || asset == null)
        {
            asset = type == null ? Resources.Load(path) : Resources.Load(path, type);
            if (asset != null)
            {
                _assets[key] = asset;
            }
        }
        return asset;
    }

    public void LoadAsync(string path, Action<UnityEngine.Object, bool> callback, Type type = null)
    {
        Request request = new Request();
        request.path = path;
        request.type = type;
        request.callback = callback;
        _requests.Add(request);
    }

    /// <summary>
    /// Like UnLoadAsset(path), and a load of the path still waiting with this callback is dropped,
    /// so the callback is not called any more. A null type matches every type.
    /// </summary>
    public void UnLoadAsset(string path, Type type, Action<UnityEngine.Object, bool> callback)
    {
        _requests.RemoveAll(r => r.path == path && r.callback == callback && (type == null || r.type == type));
        UnLoadAsset(path);
    }

    public void UnLoadAsset(string path)
    {
        List<string> keys = new List<string>();
        foreach (string key in _assets.Keys)
        {
            if (key == path || key.StartsWith(path + "|"))
            {
                keys.Add(key);
            }
        }
        foreach (string key in keys)
        {
            _assets.Remove(key);
        }
    }

    private void Update()
    {
        if (_requests.Count == 0)
        {
            return;
        }
        // One at a time, so that a callback that throws leaves the others queued for the next frame.
        for (int n = _requests.Count; n > 0; n--)
        {
            Request request = _requests[0];
            _requests.RemoveAt(0);
            UnityEngine.Object asset = HandyLoad(request.path, request.type);
            if (asset == null)
            {
                Debug.LogWarning("AssetManager: no asset at " + request.path);
            }
            if (request.callback != null)
            {
                request.callback(asset, asset != null);
            }
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
