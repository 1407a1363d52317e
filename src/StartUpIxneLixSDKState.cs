/*
 * Brings up the account SDK as a preload step. In the editor it finishes at once. Otherwise it
 * waits for the account callback: a logged-in result sets the user ID, analytics and payment, then
 * asks the preloader to move on to the config list. Any other result calls Login instead.
 */
using UnityEngine;
public class StartUpIxneLixSDKState : LoadBaseState
{
    public StartUpIxneLixSDKState(int step)
        : base(step)
    {
        NeedLoad = false;
    }
     
    public override string Key
    {
        get { return "StartUpIxneLixSDKState"; }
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
        RefreshProgress();

        if (Application.isEditor)
        {
            Finish();
            return;
        }

        AccountManager.Instance.Initialize(OnInitCallBack);
    }

    private void OnInitCallBack(bool isLogin)
    {
        // A callback that arrives after the state was destroyed is ignored.
        if (IsDestroy) return;
        if (isLogin)
        {
            D.UserId = AccountManager.Instance.IxnelixID;

            FirebaseProxy.Instance.SetUserData();
            AccountManager.Instance.GetGaid();

            PaymentManager.Instance.Initialize();
            //发送Open事件
            AdjustProxy.Instance.SendOpenEvent();
            Finish();
        }
        else{
            // The state does not finish on this path.
            AccountManager.Instance.Login(); 
        }

    }

    protected override void Finish()
    {
        if (IsDestroy) return;
        base.Finish();
        Preloader.OnStartUpIxneLixSDKFinish();
    }
}
