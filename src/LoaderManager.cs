using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the loads of the batches handed to it, a few at a time, each through a WWW: file:// URLs
/// and plain paths are read from disk, everything else goes over HTTP. Results are delivered on the
/// main thread from Update.
/// </summary>
public class LoaderManager : MonoBehaviour
{
    /// <summary>
    /// Loads in flight at once; the rest wait in order.
    /// </summary>
    private const int MAX_LOADING = 4;

    private static LoaderManager _inst;

    public static LoaderManager inst
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("LoaderManager");
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<LoaderManager>();
            }
            return _inst;
        }
    }

    private readonly List<LoaderInfo> _waiting = new List<LoaderInfo>();
    private readonly List<LoaderInfo> _loading = new List<LoaderInfo>();

    /// <summary>
    /// Batches that had nothing left to load when added; they report finished on the next frame.
    /// </summary>
    private readonly List<LoaderBatch> _finishedBatches = new List<LoaderBatch>();

    public LoaderBatch PopBatch()
    {
        return new LoaderBatch();
    }

    public void Add(LoaderBatch batch)
    {
        Add(batch, false, false);
    }

    /// <summary>
    /// Queues the loads of the batch that have not run yet. A priority batch goes ahead of the
    /// loads already waiting; a sequential one runs its loads one after another.
    /// </summary>
    public void Add(LoaderBatch batch, bool priority, bool sequential)
    {
        batch.Sequential = sequential;
        int front = 0;
        bool queued = false;
        foreach (LoaderInfo info in batch.Infos)
        {
            // Loads that already ended, or are on their way, keep their place and result.
            if (info.IsDone || _waiting.Contains(info) || _loading.Contains(info))
            {
                continue;
            }
            queued = true;
            if (priority || info.Priority)
            {
                _waiting.Insert(front++, info);
            }
            else
            {
                _waiting.Add(info);
            }
        }

        if (!queued && batch.IsFinished && !_finishedBatches.Contains(batch))
        {
            _finishedBatches.Add(batch);
        }
    }

    private void OnDestroy()
    {
        if (_inst == this)
        {
            _inst = null;
        }
    }

    private void Update()
    {
        float now = Time.realtimeSinceStartup;
        foreach (LoaderInfo info in _loading.ToArray())
        {
            if (info.Loader.isDone)
            {
                End(info, info.Loader.error);
            }
            else if (now - info.StartTime > NetApi.inst.RequestTimeout)
            {
                End(info, "timed out after " + NetApi.inst.RequestTimeout + " s");
            }
        }

        StartWaiting();

        if (_finishedBatches.Count > 0)
        {
            LoaderBatch[] batches = _finishedBatches.ToArray();
            _finishedBatches.Clear();
            foreach (LoaderBatch batch in batches)
            {
                batch.OnFinished();
            }
        }
    }

    private void StartWaiting()
    {
        int i = 0;
        while (i < _waiting.Count && _loading.Count < MAX_LOADING)
        {
            LoaderInfo info = _waiting[i];
            if (info.Batch.Sequential && _loading.Exists(l => l.Batch == info.Batch))
            {
                i++;
                continue;
            }
            _waiting.RemoveAt(i);
            Begin(info);
        }
    }

    private void Begin(LoaderInfo info)
    {
        byte[] body = null;
        Dictionary<string, string> headers = null;
        if (info.PostData != null)
        {
            body = Encoding.UTF8.GetBytes(Utils.Object2Json(info.PostData));
            headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";
        }
        info.StartTime = Time.realtimeSinceStartup;
        info.Loader = new WWW(info.Url, body, headers);
        _loading.Add(info);
    }

    private void End(LoaderInfo info, string error)
    {
        _loading.Remove(info);
        WWW loader = info.Loader;
        info.Loader = null;

        if (error != null && info.RetryTimes > 0)
        {
            info.RetryTimes--;
            _waiting.Add(info);
            loader.Dispose();
            return;
        }

        info.Error = error;
        info.ResData = error == null ? loader.bytes : null;
        loader.Dispose();
        info.IsDone = true;
        if (error != null)
        {
            Debug.LogWarning("LoaderManager: " + info.Action + " (" + info.Url + ") failed: " + error);
        }

        LoaderBatch batch = info.Batch;
        batch.OnInfoDone(info);
        if (batch.IsFinished)
        {
            batch.OnFinished();
        }
    }
}
