/*
 * Second pool manager that loads prefabs lazily. Each name registered through AddRouteMapping gets
 * a CacheInfoEx holding an asset path and a load state. A request for an entry that is not loaded
 * starts an asynchronous load through AssetManager and waits in the queue until OnAssetLoaded
 * marks the entry Ready. Update looks at one live request per frame and requeues it while its
 * entry is still loading. Spawned instances sit at the parent's local origin with unit scale, and
 * Destroy returns an instance to its pool when its name matches a key.
 */
using UnityEngine;
using System.Collections.Generic;
using IxneLix;

/// <summary>
/// Reset leaves parent untouched; SpawnAsync sets parent on every allocation.
/// </summary>
public class PrefabSpawnRequestEx : LinkedList.Node {
    public CacheInfoEx cacheInfo;
    public PrefabSpawnRequestCallback callback;
    public bool cancel;
    public object userData;
    public Transform parent;

    public void Reset() {
        cacheInfo = null;
        callback = null;
        cancel = false;
        userData = null;
    }
}

public class PrefabManagerEx : MonoBehaviour {
    Dictionary<string, CacheInfoEx> m_CacheDict = new Dictionary<string, CacheInfoEx>();
    LinkedList m_RequestQueue = new LinkedList();
    ObjectPool<PrefabSpawnRequestEx> m_RequestPool = new ObjectPool<PrefabSpawnRequestEx>();

    static PrefabManagerEx m_Instance = null;

#region MonoBehavior Method

    /// <summary>
    /// The first instance becomes the singleton. Later ones destroy their GameObject.
    /// </summary>
    void Awake() {
        if (!m_Instance) {
            m_Instance = this;
        } else {
            D.error("There must be only one PrefabManagerEx instance.");
            Destroy(this.gameObject);
        }
    }

    void OnDestroy() {
        if (m_Instance == this) {
            m_Instance = null;
        }
    }

#endregion

    public static PrefabManagerEx Instance {
        get {
            if (m_Instance == null) {
                D.error("PrefabManagerEx singleton is not created yet.");
            }
            return m_Instance;
        }
    }

    public static bool IsAlive {
        get {
            return (m_Instance != null);
        }
    }

    /// <summary>
    /// Clears each entry, then collects garbage and unloads assets that are no longer referenced.
    /// </summary>
    public void ClearCache() {
        Clear();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The first mapping for a name wins; later calls with the same name are ignored.
    /// </summary>
    public void AddRouteMapping(string prefabName, string assetPath) {
        if (!m_CacheDict.ContainsKey(prefabName)) {
            CacheInfoEx cacheInfo = new CacheInfoEx();
            cacheInfo.prefabName = prefabName;
            cacheInfo.assetPath = assetPath;
            m_CacheDict[prefabName] = cacheInfo;
        }
    }

    #region Spawn Async

    /// <summary>
    /// Unregistered names return null without calling the callback. A pooled instance is delivered
    /// synchronously and null is returned; otherwise the queued request is returned as a handle.
    /// </summary>
    public PrefabSpawnRequestEx SpawnAsync(string prefabName, Transform parent, PrefabSpawnRequestCallback callback, object userData = null) {
        CacheInfoEx cacheInfo = null;
        m_CacheDict.TryGetValue(prefabName, out cacheInfo);
        if (cacheInfo == null) {
            return null;
        }

        PrefabSpawnRequestEx request = null;
        if (cacheInfo.HasCachedGameObject) {
            GameObject go = InternalSpawnGameObject(cacheInfo, parent);
            callback(go, userData);
        } else {
            // Gnenerate a spawn request
            request = m_RequestPool.Allocate();
            request.Reset();
            request.cacheInfo = cacheInfo;
            request.callback = callback;
            request.userData = userData;
            request.parent = parent;
            m_RequestQueue.PushBack(request);
        }

        return request;
    }

    /// <summary>
    /// Registers the prefab as Ready with an empty asset path, then spawns through the name-based
    /// path.
    /// </summary>
    public PrefabSpawnRequestEx SpawnAsync(GameObject prefab, Transform parent, PrefabSpawnRequestCallback callback, object userData = null) {
        CacheInfoEx cacheInfo = FindOrRegisterCacheInfo(prefab);
        return SpawnAsync(cacheInfo.prefabName, parent, callback, userData);
    }

#endregion

    public GameObject Spawn(GameObject prefab, Transform parent) {
        CacheInfoEx cacheInfo = FindOrRegisterCacheInfo(prefab);
        if (cacheInfo == null) {
            D.warn("Failed to find or register cache info.");
            return null;
        }
        return InternalSpawnGameObject(cacheInfo, parent);
    }

    /// <summary>
    /// FindOrRemapCacheInfo loads the asset synchronously on every call, even for entries that are
    /// already Ready.
    /// </summary>
    public GameObject Spawn(string prefabName, Transform parent) {
        CacheInfoEx cacheInfo = FindOrRemapCacheInfo(prefabName);
        if (cacheInfo == null) {
            D.warn(string.Format("{0}.prefab not found in cache list.", prefabName));
            return null;
        }
        return InternalSpawnGameObject(cacheInfo, parent);
    }

    /// <summary>
    /// Recycles by go.name, so only instances still named like a registered key return to a pool.
    /// </summary>
    public void Destroy(GameObject go) {
        if (!go) {
            return;
        }

        CacheInfoEx cacheInfo = null;
        m_CacheDict.TryGetValue(go.name, out cacheInfo);
        if (cacheInfo == null) {
            GameObject.Destroy(go);
            return;
        }

        go.SetActive(false);
        cacheInfo.Recycle(go);
    }

    /// <summary>
    /// Requests are marked cancelled and released to the pool at once.
    /// </summary>
    public void CancelAllSpawnRequests() {
        while (!m_RequestQueue.IsEmpty()) {
            PrefabSpawnRequestEx request = m_RequestQueue.PopFront() as PrefabSpawnRequestEx;
            request.cancel = true;
            m_RequestPool.Release(request);
        }
    }

    void Update() {
        ProcessSingleSpawnRequest();
    }

    /// <summary>
    /// Handles one live request per frame. Cancelled ones are released and skipped. NotReady starts
    /// the load and moves the request to the back of the queue, and Loading just moves it to the
    /// back. Example: with queue [A loading, B ready], frame 1 requeues A and frame 2 spawns B.
    /// </summary>
    void ProcessSingleSpawnRequest() {
        while (!m_RequestQueue.IsEmpty()) {
            PrefabSpawnRequestEx request = m_RequestQueue.PopFront() as PrefabSpawnRequestEx;
            if (request.cancel) {
                m_RequestPool.Release(request);
                continue;
            }

            if (request.cacheInfo.state == CacheInfoExState.NotReady) {
                request.cacheInfo.state = CacheInfoExState.Loading;
                AssetManager.Instance.LoadAsync(request.cacheInfo.assetPath, OnAssetLoaded);
                m_RequestQueue.PushBack(request);
            } else if (request.cacheInfo.state == CacheInfoExState.Loading) {
                m_RequestQueue.PushBack(request);
            } else {
                GameObject go = InternalSpawnGameObject(request.cacheInfo, request.parent);
                if (request.callback != null) {
                    request.callback(go, request.userData);
                }
                m_RequestPool.Release(request);
            }

            break;
        }
    }

    /// <summary>
    /// Finds the entry by the loaded prefab's name, so the asset's name must equal the key given to
    /// AddRouteMapping. Otherwise the entry is left in Loading.
    /// </summary>
    void OnAssetLoaded(UnityEngine.Object o, bool ret) {
        GameObject prefab = o as GameObject;
        if (prefab) {
            CacheInfoEx cacheInfo = null;
            m_CacheDict.TryGetValue(prefab.name, out cacheInfo);
            if (cacheInfo != null) {
                cacheInfo.Init(prefab, transform);
                cacheInfo.state = CacheInfoExState.Ready;
            } else {
                D.error("[PrefabManagerEx]OnAssetLoaded: Cache for {0} doesn't exist.", prefab.name);
            }
        }
   }

    GameObject InternalSpawnGameObject(CacheInfoEx cacheInfo, Transform parent) {
        if (cacheInfo == null) {
            return null;
        }

        GameObject go = cacheInfo.Allocate();
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        return go;
    }

    /// <summary>
    /// Each entry is cleared before the dictionary is dropped.
    /// </summary>
    void Clear() {
        foreach (var kv in m_CacheDict) {
            kv.Value.Clear();
        }
        m_CacheDict = new Dictionary<string, CacheInfoEx>();
        m_RequestQueue = new LinkedList();
        m_RequestPool = new ObjectPool<PrefabSpawnRequestEx>();
    }

    /// <summary>
    /// Entries made here already hold their prefab, so they start Ready with an empty asset path.
    /// </summary>
    CacheInfoEx FindOrRegisterCacheInfo(GameObject prefab) {
        if (!prefab) {
            return null;
        }

        string prefabName = prefab.name;
        CacheInfoEx cacheInfo = null;
        m_CacheDict.TryGetValue(prefabName, out cacheInfo);
        if (cacheInfo == null) {
            cacheInfo = new CacheInfoEx();
            cacheInfo.prefabName = prefabName;
            cacheInfo.assetPath = string.Empty;
            cacheInfo.state = CacheInfoExState.Ready;
            m_CacheDict[cacheInfo.prefabName] = cacheInfo;
        }
        if (!cacheInfo.prefab) {
            cacheInfo.Init(prefab, transform);
        }
        return cacheInfo;
    }

    /// <summary>
    /// Despite the name, no separate route table is read. Each successful load re-inits the entry
    /// and marks it Ready.
    /// </summary>
    CacheInfoEx FindOrRemapCacheInfo(string prefabName) {
        CacheInfoEx cacheInfo = null;
        m_CacheDict.TryGetValue(prefabName, out cacheInfo);
        if (cacheInfo != null) {
            GameObject prefab = AssetManager.Instance.Load(cacheInfo.assetPath) as GameObject;
            if (prefab) {
                cacheInfo.Init(prefab, transform);
                cacheInfo.state = CacheInfoExState.Ready;
            }
        }
        return cacheInfo;
    }
}
