/*
 * Downloads every config file whose local version is missing, differs from the remote one, or has
 * no file on disk, in one LoaderManager batch, and writes each valid reply locally. Prepare builds
 * the batch and hooks the per-frame update, which tweens the bar and finishes once every file is
 * counted and written, or when nothing was needed. OnOneFileDone takes each reply. OnAllFileFinish
 * sends failures to an auto-retry task and then to a retry prompt, and RetryLoad resubmits them on
 * the next CDN. Finish saves the version table, the version string and the manifest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UI;

public class LoadConfigFilesState : LoadBaseState
{
    private const string ZIP_MARK = ".zip";

    /// <summary>
    /// Files downloaded, checked and written; compared with total to decide completion.
    /// </summary>
    private int COMPLETE_COUNT = 0;

    private int current = 0;
    /// <summary>
    /// Files queued in the first pass; retries add to configNames but never to total.
    /// </summary>
    private int total = 0;
    private int startTime = 0;

    private bool pause = false;

    private Dictionary<string, byte[]> configs = new Dictionary<string, byte[]>();
    /// <summary>
    /// Names awaited in the current batch; replies for any other name are ignored.
    /// </summary>
    private List<string> configNames =  new List<string>();
    /// <summary>
    /// Names whose download returned no data or whose text failed the closing-brace check.
    /// </summary>
    private List<string> failNames = new List<string>();

    private int taskId = -1;

    public LoadConfigFilesState(int step) : base(step)
    {
    }

    public int completecount
    {
        get
        {
            return COMPLETE_COUNT;
        }
        set
        {
            COMPLETE_COUNT = value;
        }
    }

    protected override SplashDataConfig.Phase  CurrentPhase
    {
        get { return SplashDataConfig.Phase.LoadConfigFiles; }
    }

    public override string Key
    {
        get { return "LoadConfigFilesState"; }
    }

    private void LoadConfig(){
        string fileName = null;

        IDictionaryEnumerator enumerator = this.Preloader._remoteConfigVerHt.GetEnumerator();
        configNames.Clear();

        while (enumerator.MoveNext())
        {
            fileName = enumerator.Key.ToString();

            // A file is skipped only when its local version exists, equals the remote one, and the
            // file exists at its local path.
            if (this.Preloader._localConfigVerHt.ContainsKey(fileName) &&
                this.Preloader._localConfigVerHt[fileName].Equals(this.Preloader._remoteConfigVerHt[fileName]) &&
                Utils.CheckFile(NetApi.inst.BuildLocalPath(fileName)))
            {
                continue;
            }
            total++;
            batch.AddConfig(fileName, NetApi.inst.BuildConfigUrl(fileName), null, false);
            configNames.Add(fileName);
        }
        // The batch is submitted even when empty; total then stays 0 and the update tick finishes.
        LoaderManager.inst.Add(batch, false, false);
    }

    private void RefreshCurrentProgress()
    {
        // t is the share done, so 3 of 4 done gives 0.75. It is mapped onto the span
        // from the LoadPreUI phase value to this phase's value and capped at the latter.
        float t = ((float)COMPLETE_COUNT) / total;
        float minv = SplashDataConfig.GetValue(SplashDataConfig.Phase.LoadPreUI);
        float maxv = SplashDataConfig.GetValue(CurrentPhase);
        float v = minv + (maxv - minv) * t;
        float c = SplashDataConfig.GetValue(CurrentPhase);
        if(v > c){
            v = c;
        }
        RefreshProgress(v / c);
    }

    protected override void RefreshProgress(float value)
    {
        string txt = string.Empty;
        if (total > 0)
        {
            txt = string.Format(" {0}/{1}", COMPLETE_COUNT, total);
        }
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase) + txt, SplashDataConfig.GetValue(CurrentPhase) * value);
    }

    protected override void Prepare()
    {
        base.Prepare();
        LoadConfig();
        Oscillator.Instance.updateEvent += UpdateEventHandler;
    }

	private void UpdateEventHandler(double t)
    {
        StartProgressTween();

        if (configNames == null)
        {
            return;
        }

        // Completion needs both the full count and WriteFileSuccess; with nothing to download,
        // only the zero count matters.
        if (COMPLETE_COUNT == total)
        {
            if (WriteFileSuccess || total == 0)
            {
                Finish();
            }            
        }
    }

    private void StartProgressTween()
    {
        float t = SplashDataConfig.GetValue(CurrentPhase);
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, t, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);
    }

    protected override void OnOneFileDone(LoaderInfo info)
    {
        base.OnOneFileDone(info);

        // -1 means the reply is for a file not awaited here, or for one already handled.
        if (configNames.IndexOf(info.Action) == -1)
        {
            return;
        }

        configNames.Remove(info.Action);

        if (info.ResData != null)
        {
            // The local version takes the remote value as soon as data arrives, before ParseConfig
            // checks the content.
            this.Preloader._localConfigVerHt[info.Action] = this.Preloader._remoteConfigVerHt[info.Action];
            InfoData li = new InfoData();
            li.url = info.Action;
            li.data = info.ResData;
            ParseConfig(li);
        }
        else
        {
            failNames.Add(info.Action);
        }

        RefreshCurrentProgress();
    }       

    private void ParseConfig(System.Object li)
    {
        InfoData il = li as InfoData;

        string str = System.Text.Encoding.UTF8.GetString(il.data);
        // TrimEnd with an empty array strips trailing whitespace.
        str = str.TrimEnd(new char[0]);
        // Only text whose trimmed end is "}" counts, so a truncated reply goes to failNames and is
        // retried.
        if (str.EndsWith("}"))
        {
            WriteFile(NetApi.inst.BuildLocalPath(il.url), il.data);
            COMPLETE_COUNT++;
        }
        else
        {
            failNames.Add(il.url);
        }
    }

    private void WriteConfigVerList()
    {
        //wirte file
        byte[] verData = System.Text.Encoding.UTF8.GetBytes(Utils.Object2Json(this.Preloader._localConfigVerHt));

        // Saves the version table as JSON, then the current config version string.
        WriteFile(NetApi.inst.BuildLocalPath("ConfigVersionList.json"), verData);
        WriteFile(NetApi.inst.BuildLocalPath("local_config_version"), System.Text.Encoding.UTF8.GetBytes(NetApi.inst.ConfigFilesVersion));
    }

    protected override void Retry()
    {
        pause = false;
        RetryLoad();
    }

    protected override void Finish()
    {
        if (IsDestroy)
            return;
        TaskManager.Instance.SetAutoRetryTask(taskId, true);
        taskId = -1;
        base.Finish();
        RefreshProgress();
        WriteConfigVerList();

        WriteManifest();

        // Also removed in OnDispose; the guard covers teardown after the Oscillator is gone.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
        Preloader.OnLoadConfigFilesFinish();
    }

    protected override void OnDispose()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
    }

    private void WriteManifest()
    {
        // The manifest is written only when Preloader.IsRestart is false.
        if (!Preloader.IsRestart)
        {
            byte[] manifestData = System.Text.Encoding.UTF8.GetBytes(Utils.Object2Json(NetApi.inst.Manifest));
            WriteFile(NetApi.inst.BuildLocalPath("manifest"), manifestData);
        }
    }

    private void CheckFailList()
    {
        if(pause){
            return;
        }

        if (failNames.Count > 0)
        {
            // The auto-retry task is created once with RetryLoad as its handler. When it reports
            // finished, ShowRetry is shown and pause holds further checks until Retry clears it.
            if(taskId < 0){
                AutoRetryTask  ctask = new AutoRetryTask();
                ctask.ExecuteHandler = RetryLoad;
                taskId = TaskManager.Instance.Execute(ctask);
            }else{
                TaskManager.Instance.SetAutoRetryTask(taskId, false);
            }
            bool isFinish = TaskManager.Instance.IsFinish(taskId);
            if(isFinish){
                taskId = -1;
                pause = true;
                ShowRetry();
            }
        }
    }

    protected override void OnAllFileFinish(LoaderBatch info)
    {
        // Runs after the whole batch has reported, so all failures are collected first.
        CheckFailList();
    }

    private void RetryLoad()
    {
        // Handlers are detached while the batch is rebuilt and attached again before it is
        // submitted.
        RemoveEventHandler();

        batch = LoaderManager.inst.PopBatch();

        IsFail = false;

        // NetApi moves to the next CDN before the failed URLs are rebuilt.
        NetApi.inst.NextCDN();

        for (int i = 0; i < failNames.Count; i++)
        {
            batch.AddConfig(failNames[i], NetApi.inst.BuildConfigUrl(failNames[i]), null, false);

            configNames.Add(failNames[i]);
        }
        failNames.Clear();
        AddEventHandler();
        LoaderManager.inst.Add(batch, false, false);
    }

    /// <summary>
    /// Carries a config name and its downloaded bytes into ParseConfig.
    /// </summary>
    class InfoData
    {
        public string url;
        public byte[] data;
    }
}
