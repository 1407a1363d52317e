/// <summary>
/// Reads the packaged settings and sets up the SDKs from them (SettingReader), before the SDK state
/// starts the publisher's SDK.
/// </summary>
public class InitializeState : LoadBaseState
{
    public InitializeState(int step) : base(step)
    {
        NeedLoad = false;
    }

    public override string Key
    {
        get
        {
            return "InitializeState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.SetupSDK;
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        SettingReader.Instance.Start();
        Finish();
    }

    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        Preloader.OnInitFinish();
    }
}
