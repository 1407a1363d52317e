/*
 * Pools prefab instances so that destroying one puts it back on a per-prefab stack, and spawning
 * reuses a pooled instance before it creates a new copy. CacheInfo owns one prefab's stack. It
 * calls OnInitialize or OnFinalize on IRecycle components as objects leave or enter that stack.
 * PrefabManager is a single-instance MonoBehaviour that maps prefab names to CacheInfo entries,
 * can load a prefab on demand from a name-to-asset-path route table, and keeps per-instance reset
 * callbacks that fire when the instance is destroyed. Asynchronous spawns are served at once when
 * an instance is pooled; otherwise they are queued, and Update serves at most one live request per
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxneLix;

[System.Serializable]
public class CacheInfo {
    GameObject m_Prefab;
    Transform m_RootNode;
    /// <summary>
    /// Last in, first out: the most recently recycled instance is handed out first.
    /// </summary>
    Stack<GameObject> m_CacheStack;

    /// <summary>
    /// Calling Init again creates a new, empty stack, so instances pushed before that are no longer
    /// handed out by this entry.
    /// </summary>
    public void Init(GameObject prefab, Transform root) {
        m_CacheStack = new Stack<GameObject>();
        m_Prefab = prefab;
        m_RootNode = root;
    }

    public GameObject prefab {
        get { return m_Prefab; }
    }

    /// <summary>
    /// Pops a pooled instance if one exists, otherwise instantiates the prefab. It then renames the
    /// instance to the prefab's name, so that PrefabManager.Destroy can find this pool again by
    /// go.name. Any exception is caught, and the method returns whatever go held at that point,
    /// possibly null.
    /// </summary>
    public GameObject Allocate() {
        GameObject go = null;
        try {
            if (HasCachedGameObject) {
                go = m_CacheStack.Pop();
            } else {
                go = GameObject.Instantiate(m_Prefab) as GameObject;
            }
            if (go) {
                go.name = m_Prefab.name;
            }
            // Runs for reused and newly created instances alike, so IRecycle components are reset
            // on every allocation.
            InitializeComponents(go);
        }
        catch {
            D.warn("[CacheInfo]Allocate: error");
        }
        return go;
    }

    public bool HasCachedGameObject {
        get { return m_CacheStack.Count > 0; }
    }

    /// <summary>
    /// Does not deactivate the object; PrefabManager.Destroy calls SetActive(false) before it calls
    /// this. Null or destroyed objects are ignored.
    /// </summary>
    public void Recycle(GameObject go) {
        if (!go) {
            return;
        }
        FinalizeComponents(go);
        // Pooled objects live under the root node. PrefabManager passes its own transform, so
        // ClearCache's child sweep reaches them.
        go.transform.parent = m_RootNode;
        m_CacheStack.Push(go);
    }

    static void InitializeComponents(GameObject go) {
        if (!go) {
            return;
        }
        // GetComponents with an interface type returns every component on the object that
        // implements IRecycle.
        Component[] cps = go.GetComponents(typeof(IRecycle));
        for (int i = 0; i < cps.Length; ++i) {
            IRecycle recycle = cps[i] as IRecycle;
            if (recycle != null) {
                recycle.OnInitialize();
            }
        }
    }

    static void FinalizeComponents(GameObject go) {
        if (!go) {
            return;
        }
        Component[] cps = go.GetComponents(typeof(IRecycle));
        for (int i = 0; i < cps.Length; ++i) {
            IRecycle recycle = cps[i] as IRecycle;
            if (recycle != null) {
                recycle.OnFinalize();
            }
        }
    }
}

/// <summary>
/// Queued spawn handle taken from an object pool. A caller that holds it can set cancel so that
/// Update skips it.
/// </summary>
public class PrefabSpawnRequest : LinkedList.Node {
    public Transform parent;
    public CacheInfo cacheInfo;
    public PrefabSpawnRequestCallback callback;
    public bool cancel;
    public object userData;

    /// <summary>
    /// Clears every field, because pooled requests are reused and must not carry an old callback or
    /// user data.
    /// </summary>
    public void Reset() {
        parent = null;
        cacheInfo = null;
        callback = null;
        cancel = false;
        userData = null;
    }
}

public class PrefabManager : MonoBehaviour {
    public delegate void NotifyReset(GameObject go);

    /// <summary>
    /// Keyed by prefab name, so prefabs that share a name share one pool.
    /// </summary>
    Dictionary<string, CacheInfo> m_CacheDict = new Dictionary<string, CacheInfo>();
    /// <summary>
    /// Consulted only when a name is missing from m_CacheDict.
    /// </summary>
    Dictionary<string, string> m_RouteMapping = new Dictionary<string, string>();
    /// <summary>
    /// Callbacks per live instance. The entry is removed once SendNotifyReset fires it, so each
    /// registration runs at most once.
    /// </summary>
    Dictionary<GameObject, List<NotifyReset>> m_RecycleNotifyDict = new Dictionary<GameObject, List<NotifyReset>>();
    LinkedList m_RequestQueue = new LinkedList();
    ObjectPool<PrefabSpawnRequest> m_RequestPool = new ObjectPool<PrefabSpawnRequest>();

    static PrefabManager m_Instance = null;

#region MonoBehavior Method

    /// <summary>
    /// The first instance becomes the singleton. Any later one destroys its whole GameObject.
    /// </summary>
    void Awake() {
        if (!m_Instance) {
            m_Instance = this;
        } else {
            D.error("There must be only one PrefabManager instance.");
            Destroy(this.gameObject);
        }
    }

    void OnDestroy() {
        if (m_Instance == this) {
            m_Instance = null;
        }
        // Drops the pools, routes, callbacks and queued requests along with the manager.
        Clear();
    }

#endregion

    /// <summary>
    /// Reports through D and returns null when no manager exists. Use IsAlive to check without
    /// that.
    /// </summary>
    public static PrefabManager Instance {
        get {
            if (m_Instance == null) {
                D.error("PrefabManager singleton is not created yet.");
            }
            return m_Instance;
        }
    }

    public static bool IsAlive {
        get {
            return (m_Instance != null);
        }
    }

    public void ClearCache() {
        // Stops pending DelayDestory coroutines first, so they cannot recycle objects into the
        // pools being discarded.
        StopAllCoroutines();

        Clear();

        // Destroys every child, which covers all pooled instances and any object waiting on a
        // delayed destroy, since both are parented here.
        for (int i = transform.childCount - 1; i >= 0; --i) {
            Transform child = transform.GetChild(i);
            if (child) {
                GameObject.Destroy(child.gameObject);
            }
        }

        // Collects garbage, then unloads assets that nothing references any more, such as prefabs
        // held only by the dropped pools.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    void Clear() {
        m_CacheDict = new Dictionary<string, CacheInfo>();
        m_RouteMapping = new Dictionary<string, string>();
        m_RecycleNotifyDict = new Dictionary<GameObject, List<NotifyReset>>();
        m_RequestQueue = new LinkedList();
        m_RequestPool = new ObjectPool<PrefabSpawnRequest>();
    }

    /// <summary>
    /// Applies position and rotation in world space.
    /// </summary>
    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation, NotifyReset notifyReset = null) {
        CacheInfo cacheInfo = FindOrRegisterCacheInfo(prefab);
        return InternalSpawnGameObject(cacheInfo, parent, true, position, rotation, notifyReset);
    }

    /// <summary>
    /// Places the instance at the parent's local origin with identity rotation.
    /// </summary>
    public GameObject Spawn(GameObject prefab, Transform parent, NotifyReset notifyReset = null) {
        CacheInfo cacheInfo = FindOrRegisterCacheInfo(prefab);
        return InternalSpawnGameObject(cacheInfo, parent, false, Vector3.zero, Quaternion.identity, notifyReset);
    }

    public GameObject Spawn(string prefabName, Transform parent, Vector3 position, Quaternion rotation, NotifyReset notifyReset = null) {
        CacheInfo cacheInfo = FindOrRemapCacheInfo(prefabName);
        if (cacheInfo == null) {
            D.warn(string.Format("{0}.prefab not found in cache list.", prefabName));
            return null;
        }
        return InternalSpawnGameObject(cacheInfo, parent, true, position, rotation, notifyReset);
    }
    /// <summary>
    /// Dictionary hit first; the route table is used only on a miss. The new entry is keyed by the
    /// loaded prefab's name, so later calls skip the load only when that name equals prefabName.
    /// </summary>
    public CacheInfo FindOrRemapCacheInfo(string prefabName) {
        CacheInfo cacheInfo;
        if (!m_CacheDict.TryGetValue(prefabName, out cacheInfo)) {
            cacheInfo = RemapRoute(prefabName);
        }
        return cacheInfo;
    }
    CacheInfo RemapRoute(string prefabName) {
        string assetPath;
        // On a miss assetPath stays null, and IsNullOrEmpty rejects both a missing and an empty
        // route.
        m_RouteMapping.TryGetValue(prefabName, out assetPath);
        if (!string.IsNullOrEmpty(assetPath)) {
            // A loaded asset that is not a GameObject becomes null through the cast, and
            // FindOrRegisterCacheInfo then returns null.
            GameObject prefab = AssetManager.Instance.HandyLoad(assetPath, null) as GameObject;
            return FindOrRegisterCacheInfo(prefab);
        }
        return null;
    }

    public PrefabSpawnRequest SpawnAsync(string prefabName, Transform parent, PrefabSpawnRequestCallback callback, object userData = null) {
        CacheInfo cacheInfo = FindOrRemapCacheInfo(prefabName);
        if (cacheInfo == null) {
            D.warn(string.Format("{0}.prefab not found in cache list.", prefabName));
            return null;
        }
        return InternalSpawnGameObjectAsync(cacheInfo, parent, callback, userData);
    }

    public PrefabSpawnRequest SpawnAsync(GameObject prefab, Transform parent, PrefabSpawnRequestCallback callback, object userData = null) {
        CacheInfo cacheInfo = FindOrRegisterCacheInfo(prefab);
        return InternalSpawnGameObjectAsync(cacheInfo, parent, callback, userData);
    }

    /// <summary>
    /// A null return does not mean failure. When an instance is pooled, the callback runs
    /// synchronously and null is returned; only queued spawns return a handle.
    /// </summary>
    PrefabSpawnRequest InternalSpawnGameObjectAsync(CacheInfo cacheInfo, Transform parent, PrefabSpawnRequestCallback callback, object userData) {
        if (cacheInfo != null) {
            if (cacheInfo.HasCachedGameObject) {
                GameObject go = InternalSpawnGameObject(cacheInfo, parent, false, Vector3.zero, Quaternion.identity, null);
                callback(go, userData);
            } else {
                PrefabSpawnRequest request = m_RequestPool.Allocate();
                request.Reset();
                request.parent = parent;
                request.cacheInfo = cacheInfo;
                request.callback = callback;
                request.userData = userData;
                m_RequestQueue.PushBack(request);
                return request;
            }
        }
        return null;
    }

    /// <summary>
    /// Spreads queued instantiations across frames.
    /// </summary>
    void Update() {
        ProcessSingleSpawnRequest();
    }

    /// <summary>
    /// Cancelled requests are drained in the same call. The first live one is spawned, and the loop
    /// breaks. Example: with queue [cancelled, A, B], frame 1 releases the cancelled one and spawns
    /// A, and frame 2 spawns B.
    /// </summary>
    void ProcessSingleSpawnRequest() {
        while (!m_RequestQueue.IsEmpty()) {
            PrefabSpawnRequest request = m_RequestQueue.PopFront() as PrefabSpawnRequest;
            if (request.cancel) {
                m_RequestPool.Release(request);
                continue;
            }

            // The pool may still be empty at this point, in which case Allocate instantiates a new
            // copy.
            GameObject go = InternalSpawnGameObject(request.cacheInfo, request.parent, false, Vector3.zero, Quaternion.identity, null);
                if (request.callback != null) {
                request.callback(go, request.userData);
            }
            m_RequestPool.Release(request);
            break;
        }
    }

    /// <summary>
    /// Callers still holding a handle see cancel as true until the pool hands that request out
    /// again and Reset clears it.
    /// </summary>
    public void CancelAllSpawnRequests() {
        while (!m_RequestQueue.IsEmpty()) {
            PrefabSpawnRequest request = m_RequestQueue.PopFront() as PrefabSpawnRequest;
            request.cancel = true;
            m_RequestPool.Release(request);
        }
    }

    /// <summary>
    /// Looks the prefab up by name and registers it on a miss. If the entry's prefab reference has
    /// since been destroyed, it re-inits the entry, which also gives it a fresh stack.
    /// </summary>
    CacheInfo FindOrRegisterCacheInfo(GameObject prefab) {
        if (!prefab) {
            return null;
        }

        CacheInfo cacheInfo = FindCacheInfo(prefab.name);
        if (cacheInfo == null) {
            cacheInfo = RegisterCacheInfo(prefab);
        }
        if (!cacheInfo.prefab) {
            cacheInfo.Init(prefab, transform);
        }
        return cacheInfo;
    }

    public CacheInfo FindCacheInfo(string name) {
        CacheInfo cacheInfo = null;
        m_CacheDict.TryGetValue(name, out cacheInfo);
        return cacheInfo;
    }

    public CacheInfo RegisterCacheInfo(GameObject prefab) {
        if (!prefab) {
            return null;
        }
        CacheInfo cacheInfo = new CacheInfo();
        cacheInfo.Init(prefab, transform);
        // Overwrites any entry already stored under the same name.
        m_CacheDict[prefab.name] = cacheInfo;
        return cacheInfo;
    }

    public void AddRouteMapping(string prefabName, string assetPath) {
        // A later mapping for the same name replaces the earlier one. It only takes effect for
        // names not yet in the cache.
        m_RouteMapping[prefabName] = assetPath;
    }

    GameObject InternalSpawnGameObject(CacheInfo prefabCache, Transform parent, bool applyGlobal, Vector3 position, Quaternion rotation, NotifyReset notify) {
        if (prefabCache == null) {
            return null;
        }

        GameObject go = prefabCache.Allocate();
        if (!go) {
            return null;
        }

        // Parent is set before the local values, so the local position and rotation are relative
        // to the new parent.
        go.transform.parent = parent;
        if (applyGlobal) {
            go.transform.position = position;
            go.transform.rotation = rotation;
        } else {
            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
        }
        go.transform.localScale = Vector3.one;
        // Pooled objects were deactivated by Destroy, so activation is required on reuse.
        go.SetActive(true);

        if (notify != null) {
            List<NotifyReset> list = null;
            if (!m_RecycleNotifyDict.TryGetValue(go, out list)) {
                list = new List<NotifyReset>();
                m_RecycleNotifyDict.Add(go, list);
            }
            list.Add(notify);
        }

        return go;
    }

    
    /// <summary>
    /// Reset callbacks run before recycling. Objects whose name is not a cache key, such as ones
    /// never spawned here or renamed since, are destroyed outright.
    /// </summary>
    public void Destroy(GameObject go, bool needNotifyReset = true) {
        if (!go) {
            return;
        }

        if (needNotifyReset) {
            SendNotifyReset(go);
        }

        CacheInfo cacheInfo = null;
        if (!m_CacheDict.TryGetValue(go.name, out cacheInfo)) {
            GameObject.Destroy(go);
            return;
        }
        go.SetActive(false);
        cacheInfo.Recycle(go);
    }

    /// <summary>
    /// Sends notifications now and reparents the object under the manager. The coroutine therefore
    /// calls Destroy with needNotifyReset set to false, so callbacks do not run twice.
    /// </summary>
    public void Destroy(GameObject go, float delay) {
        if (!go) {
            return;
        }
        if (delay <= 0) {
            Destroy(go, true);
            return;
        }
        SendNotifyReset(go);
        go.transform.parent = transform;
        StartCoroutine(DelayDestory(go, delay));
    }

    void SendNotifyReset(GameObject go) {
        if (!go) {
            return;
        }
        List<NotifyReset> list = null;
        if (m_RecycleNotifyDict.TryGetValue(go, out list)) {
            // size is read once, so callbacks added to this list during the loop are not run.
            for (int i = 0, size = list.Count; i < size; ++i) {
                NotifyReset notify = list[i];
                if (notify != null) {
                    notify(go);
                }
            }
            m_RecycleNotifyDict.Remove(go);
        }
    }

    /// <summary>
    /// Never runs to the end if ClearCache stops coroutines first.
    /// </summary>
    IEnumerator DelayDestory(GameObject go, float inDelay) {
        yield return new WaitForSeconds(inDelay);
        Destroy(go, false);
    }
}
