using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A group of loads handed to LoaderManager together. Each load reports through oneFinishedEvent
/// when it ends; finishedEvent follows once every load of the batch has ended, failed ones included.
/// </summary>
public class LoaderBatch
{
    private readonly List<LoaderInfo> _infos = new List<LoaderInfo>();

    public event Action<LoaderInfo> oneFinishedEvent;
    public event Action<LoaderBatch> finishedEvent;

    /// <summary>
    /// Its loads run one after another instead of side by side.
    /// </summary>
    internal bool Sequential;

    internal List<LoaderInfo> Infos
    {
        get { return _infos; }
    }

    public void Add(string action, string url, Hashtable postData)
    {
        Add(action, url, postData, false, 0, false);
    }

    public void Add(string action, string url, Hashtable postData, bool priority, int retryTimes, bool forceEncrypt)
    {
        LoaderInfo info = new LoaderInfo();
        info.Action = action;
        info.Url = url;
        info.PostData = postData;
        info.Priority = priority;
        info.RetryTimes = retryTimes;
        info.ForceEncrypt = forceEncrypt;
        Add(info);
    }

    public void Add(LoaderInfo info)
    {
        info.Batch = this;
        _infos.Add(info);
    }

    public void AddConfig(string action, string url, Hashtable postData, bool priority)
    {
        Add(action, url, postData, priority, 0, false);
    }

    public void AddAsset(string action, string url, Hashtable postData, bool priority)
    {
        Add(action, url, postData, priority, 0, false);
    }

    /// <summary>
    /// The latest ended load with this name, or null when there is none.
    /// </summary>
    public LoaderInfo GetResultInfo(string action)
    {
        for (int i = _infos.Count - 1; i >= 0; i--)
        {
            LoaderInfo info = _infos[i];
            if (info.IsDone && info.Action == action)
            {
                return info;
            }
        }
        return null;
    }

    internal bool IsFinished
    {
        get
        {
            foreach (LoaderInfo info in _infos)
            {
                if (!info.IsDone)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Share of the loads that have ended, from 0 to 1.
    /// </summary>
    public float Progress
    {
        get
        {
            if (_infos.Count == 0)
            {
                return 1f;
            }
            int done = 0;
            foreach (LoaderInfo info in _infos)
            {
                if (info.IsDone)
                {
                    done++;
                }
            }
            return (float)done / _infos.Count;
        }
    }

    internal void OnInfoDone(LoaderInfo info)
    {
        if (oneFinishedEvent != null)
        {
            oneFinishedEvent(info);
        }
    }

    internal void OnFinished()
    {
        if (finishedEvent != null)
        {
            finishedEvent(this);
        }
    }
}
