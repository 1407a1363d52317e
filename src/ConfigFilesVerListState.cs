/*
 * Loads the config version list in two passes, using `local` to tell OnAllFileFinish which pass
 * just completed. The local pass deletes config.zip archives from other major versions, unpacks
 * the bundled archive into persistent data if it is missing, and reads the local
 * ConfigVersionList.json into Preloader._localConfigVerHt. The remote pass fetches the list from
 * the config CDN, or reads the cached copy when local_config_version matches NetApi's
 * ConfigFilesVersion. It stores the result in Preloader._remoteConfigVerHt and finishes. Retrying
 * is only enabled in the remote pass, and each retry moves to the next CDN.
 */
using System;
using System.IO;
using System.Collections;

public class ConfigFilesVerListState : LoadBaseState
{
    private string localConfigVersionPath;
    /// <summary>
    /// True while the bundled local list is being read; LoadRemote sets it false.
    /// </summary>
    private bool local = true;
    
    public ConfigFilesVerListState(int step) : base(step)
    {
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.ConfigFileVersion;
        }
    }

    public override string Key
    {
        get
        {
            return "ConfigFilesVerListState";
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        LoadLocal();
    }

    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        var info = batch.GetResultInfo("ConfigVersionList.json");
        // Missing data in the local pass is not an error: the failure flag is cleared and the
        // remote pass starts. Missing data in the remote pass is left to the base class to handle
        // as a failure.
        if (info != null && info.ResData == null)
        {
            if (local)
            {
                IsFail = false;
                LoadRemote();
            }
            else
            {
                base.OnAllFileFinish(batch);
            }
            return;
        }

        base.OnAllFileFinish(batch);
        string strversion = Utils.ByteArray2String(info.ResData);
        strversion = strversion.TrimEnd();
        // Trailing whitespace is trimmed first, so a list is rejected as incomplete only when its
        // last real character is not '}'.
        if (!strversion.EndsWith("}"))
        {
            IsFail = true;
            base.OnAllFileFinish(batch);
            return;
        }

        var ht = Utils.Json2Object(strversion, true);
        if (local)
        {
            if (ht != null)
            {
                Preloader._localConfigVerHt = ht as Hashtable;
            }
            else
            {
                // An unparseable local list becomes an empty table, so later comparisons always
                // have a table to read.
                Preloader._localConfigVerHt = new Hashtable();
            }
         
            LoadRemote();
        }
        else
        {
            // The local table is guaranteed to exist even when the local pass was skipped by an
            // exception in LoadLocal.
            if (Preloader._localConfigVerHt == null)
            {
                Preloader._localConfigVerHt = new Hashtable();
            }
            Preloader._remoteConfigVerHt = ht as Hashtable;
            Finish();
        }
    }

    protected override void Retry()
    {
        base.Retry();
        if (!local)
        {
            // Retries move to the next CDN before fetching again. In the local pass, only the base
            // retry runs.
            NetApi.inst.NextCDN();
            LoadRemote();
        }
    }

    void LoadLocal()
    {
        // The local pass offers no retry; any problem there falls through to the remote pass
        // instead.
        CanRetry = false;
        try
        {
            ClearOldConfig();
            // The archive name is the major version joined to the file name; for example, major
            // version "3" gives "3=config.zip".
            CheckFile(NativeManager.inst.AppMajorVersion + '=' + "config.zip");
        }
        catch
        {
            // Any exception while clearing or unpacking skips the local list and goes straight to
            // the remote pass.
            LoadRemote();
            return;
        }


        local = true;
        batch.Add("ConfigVersionList.json", NetApi.inst.BuildLocalUrl("ConfigVersionList.json"), null);
        LoaderManager.inst.Add(batch);
    }

    void LoadRemote()
    {
        CanRetry = true;
        local = false;
        RemoveEventHandler();
        // Handlers are removed from the old batch before a fresh one is taken, then reattached, so
        // only the new batch reports back.
        batch = LoaderManager.inst.PopBatch();
        AddEventHandler();

        bool skipRemote = false;
        localConfigVersionPath = AssetConfig.BundleCacheDir + "/local_config_version";

        try
        {
            if (File.Exists(localConfigVersionPath))
            {
                string localVersion  = File.ReadAllText(localConfigVersionPath);
                // If the recorded version equals the current config version, the download is
                // skipped.
                skipRemote = localVersion == NetApi.inst.ConfigFilesVersion;
            }
        }
        catch
        {

        }

        if (!skipRemote)
        {
            var loaderInfo = GetLoaderInfo("ConfigVersionList.json", NetApi.inst.BuildConfigUrl("VersionList.json"));
            batch.Add(loaderInfo);
        }
        else
        {
            // The cached copy is read under the same key, so OnAllFileFinish handles both sources
            // identically.
            batch.Add("ConfigVersionList.json", NetApi.inst.BuildLocalBundleUrl("ConfigVersionList.json"), null);
        }
       
        LoaderManager.inst.Add(batch);
    }

    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        RefreshProgress();
        Preloader.OnConfigFilseVerListFinish();
    }


    void CheckFile(string fileName)
    {
        string file = Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
        string sourcePath = Path.Combine(BuildConfig.CONFIG_CACHE_FOLDER, fileName);
        // Copying and unpacking happen only when the archive for this version is not already in
        // persistent data.
        if (!File.Exists(file))
        {
            if (sourcePath.Contains(@"://"))
            {
                UnityEngine.WWW w = new UnityEngine.WWW(sourcePath);
                while (!w.isDone) { }
                if (string.IsNullOrEmpty(w.error))
                {
                    File.WriteAllBytes(file, w.bytes);
                }
            }
            else if (File.Exists(sourcePath))
            {
                File.Copy(sourcePath, file, true);
            }
            string s;
            SharpZipUtil.UnZipFile(file, UnityEngine.Application.persistentDataPath, out s);
        }
    }

    private void ClearOldConfig()
    {
        if (Directory.Exists(AssetConfig.BundleCacheDir))
        {
            var dir = new DirectoryInfo(AssetConfig.BundleCacheDir);
            var files = dir.GetFiles();
            foreach (FileInfo info in files)
            {
                // Only names of the form version=config.zip are considered. "2=config.zip" is
                // deleted unless 2 is the current major version, while "a=b=config.zip" splits
                // into three parts and is kept.
                var data = info.Name.Split('=');
                if (data.Length != 2)
                {
                    continue;
                }
                var name = data[1];
                var version = data[0];
                if (name != "config.zip")
                {
                    continue;
                }
                if (version != NativeManager.inst.AppMajorVersion)
                {
                    info.Delete();
                }
            }
        }
    }
}
