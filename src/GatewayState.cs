using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the gate server named in the packaged settings for the manifest: the config version, the
/// CDNs, the API address, timeouts, the chat address and the translation info. NetApi keeps it for
/// the later states.
/// </summary>
public class GatewayState : LoadBaseState
{
    public GatewayState(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "GatewayState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.ClientVersion;
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        // The gate server's address is a setting, and settings are otherwise read only by the
        // next state.
        if (!SettingReader.Instance.IsReady)
        {
            SettingReader.Instance.Start();
        }
        Load();
    }

    private void Load()
    {
        string gate = NetApi.inst.GateUrl;
        if (string.IsNullOrEmpty(gate))
        {
            Debug.LogError("GatewayState: no game server: set runtime.server in game_settings or GAME_SERVER_URL");
        }
        string url = gate + "gateway"
            + "?client_version=" + Escape(NativeManager.inst.AppMajorVersion)
            + "&minor_version=" + Escape(NativeManager.inst.AppMinorVersion)
            + "&build=" + Escape(NativeManager.inst.BuildNumber)
            + "&os=" + Escape(NativeManager.inst.GetOS())
            + "&channel=" + Escape(CustomDefine.GetSeverChannel());
        batch.Add(GetLoaderInfo("gateway", url));
        LoaderManager.inst.Add(batch);
    }

    private static string Escape(string value)
    {
        return System.Uri.EscapeDataString(value ?? string.Empty);
    }

    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        base.OnAllFileFinish(batch);
        LoaderInfo info = batch.GetResultInfo("gateway");
        if (info == null || info.ResData == null)
        {
            return;
        }

        Hashtable manifest = Utils.Json2Object(Encryptor.LoaderDecode(info), true) as Hashtable;
        if (!NetApi.inst.SetManifest(manifest))
        {
            Debug.LogError("GatewayState: the gate server's manifest lacks config_version or api");
            IsFail = true;
            ShowRetry();
            return;
        }
        Finish();
    }

    protected override void Retry()
    {
        ResetBatch();
        Load();
    }

    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        RefreshProgress();
        Preloader.OnGatewayStateFinish();
    }
}
