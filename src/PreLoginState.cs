/*
 * Signs the player in through HeroWrapper when CustomDefine.IsHeroDefine holds and no session
 * exists, and finishes at once otherwise. While waiting it shows the splash screen's start button,
 * whose click calls Login again. The success callback hides the button and finishes.
 */
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using UI;
using LitJson;

public class PreLoginState : LoadBaseState
{
    private const int MaxRetry = 5;
    private int retryTimes = 0;

    public PreLoginState(int step) : base(step)
    {
    }

    public override string Key
    {
        get { return "PreLoginState"; }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get { return SplashDataConfig.Phase.Prelogin; }
    }

    protected override void Prepare()
    {
        base.Prepare();

        if (CustomDefine.IsHeroDefine())
        {
            if (!HeroWrapper.Instance.IsLogin)
            {
                // The callbacks are set before Login, so a success reported during that call is
                // still handled.
                HeroWrapper.Instance.onLoginSuccess = OnLoginSuccessHandler;
                UIManager.inst.splashScreen.onStartGameClickedCallback = OnStartGameClicked;
                HeroWrapper.Instance.Login();
                UIManager.inst.splashScreen.ShowStartGameBtn();
            }
            else
            {
                Finish();
            }
        }
        else
        {
            Finish();
        }
    }
    
    private void Update37AppConfig()
    {
    }

    protected override void Finish()
    {
        base.Finish();
        Preloader.OnPreLoginFinish();
    }

    private void ShowLoginWindow()
    {
        if (CustomDefine.IsHeroDefine())
        {
            HeroWrapper.Instance.Login();
        }
    }

    private void OnStartGameClicked()
    {
        ShowLoginWindow();
    }

	private void OnLoginSuccessHandler()
	{
        if (CustomDefine.IsHeroDefine())
		{
            // Clearing the callback keeps a later success from finishing the state a second time.
            HeroWrapper.Instance.onLoginSuccess = null;
            UIManager.inst.splashScreen.HideStartGameBtn();
            Finish();
		}
	}

	private void OnLoginFailureHandler()
	{
        if (CustomDefine.IsHeroDefine())
		{
            // Only logs; the state keeps waiting, and the start button stays available to try
            // again.
            HeroWrapper.Log("[PreLoginState] OnLoginFailureHandler");
		}
	}
}
