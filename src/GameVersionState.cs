/*
 * Reads version.json from streaming assets and records the raw text, build number, and trimmed
 * major and minor app versions in NativeManager. It then refreshes the version label on the splash
 * screen. Prepare simply calls Retry, so the first load and every retry issue the same request.
 * The state finishes only when the file contains a "code" section.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GameVersionState : LoadBaseState
{
    private Dictionary<string, string> androidUpdateUrls = new Dictionary<string, string>();
    private Dictionary<string, string> iosUpdateUrls = new Dictionary<string, string>();

    private string lastVersion = string.Empty;
    public GameVersionState(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "GameVersionState";
        }
    }

    protected override void Prepare()
    {
        Retry();
    }


    protected override void Retry()
    {

        var filePath = "file://" + System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "version.json");
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            filePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "version.json");
        }

        batch.Add("version", filePath, null, false, 4, false);
        LoaderManager.inst.Add(batch);
    }

    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        var loadInfo = batch.GetResultInfo("version");
        // If no result is found, parsing is skipped, but the base handler still runs.
        if (loadInfo != null)
        {
            ParseVersion(loadInfo.ResData);
        }
        base.OnAllFileFinish(batch);
    }

    void ParseVersion(byte[] sources)
    {
        string text = Utils.ByteArray2String(sources);
        var obj = Utils.Json2Object(text, true);
        NativeManager.inst.VersionContent = text;
        var ht = obj as Hashtable;

        if (ht.ContainsKey("buildnum"))
        {
            NativeManager.inst.BuildNumber = ht["buildnum"].ToString();
        }
        else
        {
            // A file without "buildnum" records "0" as the build number.
            NativeManager.inst.BuildNumber = "0";
        }

        //codes
        if (ht.ContainsKey("code"))
        {
            Hashtable codes = ht["code"] as Hashtable;

            string major = codes["major"].ToString();
            major = major.Trim();

            string minor = codes["minor"].ToString();
            minor = minor.Trim();

          
            // These are the values ConfigFilesVerListState later uses to name and match the
            // config.zip archives.
            NativeManager.inst.AppMajorVersion = major;
            NativeManager.inst.AppMinorVersion = minor;
            UI.UIManager.inst.splashScreen.SetVersion();
            // Without a "code" section, Finish is never called from here.
            Finish();
        }
    }
    protected override void Finish()
    {
        // A destroyed state must not notify Preloader.
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        RefreshProgress();
        Preloader.OnGameVersionFinish();
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.ClientVersion;
        }
    }
}
