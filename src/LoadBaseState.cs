using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the loading states. On enter a state gets a fresh loader batch (unless it sets NeedLoad
/// false) whose results come to OnOneFileDone and OnAllFileFinish, and then runs Prepare. A failed
/// file marks the state failed; when the batch has ended, a failed state that may retry offers the
/// player a retry, which calls Retry.
/// </summary>
public abstract class LoadBaseState : IState
{
    private readonly int _step;

    protected LoaderBatch batch;

    /// <summary>
    /// False for states that load nothing through a batch.
    /// </summary>
    protected bool NeedLoad = true;

    protected LoadBaseState(int step)
    {
        _step = step;
        CanRetry = true;
    }

    public abstract string Key { get; }

    public Hashtable Data { get; set; }

    protected abstract SplashDataConfig.Phase CurrentPhase { get; }

    protected Preloader Preloader
    {
        get { return Preloader.inst; }
    }

    /// <summary>
    /// Set once the state is disposed; late callbacks then do nothing.
    /// </summary>
    protected bool IsDestroy { get; private set; }

    protected bool IsFail { get; set; }

    protected bool CanRetry { get; set; }

    /// <summary>
    /// Whether the last WriteFile wrote its file.
    /// </summary>
    protected bool WriteFileSuccess { get; private set; }

    public void OnEnter()
    {
        Debug.Log("Preloader: step " + _step + " " + Key);
        IsFail = false;
        if (NeedLoad)
        {
            batch = LoaderManager.inst.PopBatch();
            AddEventHandler();
        }
        Prepare();
    }

    public virtual void OnProcess()
    {
    }

    public void OnExit()
    {
        RemoveEventHandler();
    }

    public void Dispose()
    {
        IsDestroy = true;
        RemoveEventHandler();
        OnDispose();
    }

    /// <summary>
    /// Shows the phase's tip, with the bar where it is.
    /// </summary>
    protected virtual void Prepare()
    {
        RefreshProgress(GameEngine.Instance.iTweenValue);
    }

    protected virtual void Retry()
    {
        IsFail = false;
    }

    protected virtual void Finish()
    {
        RemoveEventHandler();
    }

    protected virtual void OnDispose()
    {
    }

    protected virtual void OnOneFileDone(LoaderInfo info)
    {
        if (info.ResData == null)
        {
            IsFail = true;
        }
    }

    protected virtual void OnAllFileFinish(LoaderBatch b)
    {
        if (IsFail && CanRetry && !IsDestroy)
        {
            ShowRetry();
        }
    }

    /// <summary>
    /// Shows the phase's tip, and the bar at value of the way to the phase's end.
    /// </summary>
    protected virtual void RefreshProgress(float value)
    {
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase), SplashDataConfig.GetValue(CurrentPhase) * value);
    }

    /// <summary>
    /// Shows the phase as done.
    /// </summary>
    protected void RefreshProgress()
    {
        RefreshProgress(1f);
    }

    protected LoaderInfo GetLoaderInfo(string key, string url)
    {
        LoaderInfo info = new LoaderInfo();
        info.Action = key;
        info.Url = url;
        return info;
    }

    /// <summary>
    /// Replaces the batch with a fresh one, so results of the old one no longer arrive.
    /// </summary>
    protected void ResetBatch()
    {
        RemoveEventHandler();
        batch = LoaderManager.inst.PopBatch();
        AddEventHandler();
        IsFail = false;
    }

    protected void AddEventHandler()
    {
        if (batch != null)
        {
            batch.oneFinishedEvent += OnOneFileDone;
            batch.finishedEvent += OnAllFileFinish;
        }
    }

    protected void RemoveEventHandler()
    {
        if (batch != null)
        {
            batch.oneFinishedEvent -= OnOneFileDone;
            batch.finishedEvent -= OnAllFileFinish;
        }
    }

    protected void WriteFile(string path, byte[] data)
    {
        try
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(path, data);
            WriteFileSuccess = true;
        }
        catch (Exception e)
        {
            WriteFileSuccess = false;
            Debug.LogError("Preloader: cannot write " + path + ": " + e.Message);
        }
    }

    /// <summary>
    /// True when the reply is a JSON object, as the server's replies are. Otherwise the state
    /// fails and offers a retry.
    /// </summary>
    protected bool CheckResult(LoaderInfo info)
    {
        if (info != null && info.ResData != null && Utils.Json2Object(Encryptor.LoaderDecode(info), true) is Hashtable)
        {
            return true;
        }
        Debug.LogError("Preloader: " + Key + " got no valid reply" + (info != null && info.Error != null ? ": " + info.Error : string.Empty));
        IsFail = true;
        ShowRetry();
        return false;
    }

    protected void ShowRetry()
    {
        string title = I2.Loc.ScriptLocalization.Get("data_error_title", true);
        string description = I2.Loc.ScriptLocalization.Get("network_error_description", true);
        NetWorkDetector.Instance.RetryTip(Retry, title, description);
    }
}
