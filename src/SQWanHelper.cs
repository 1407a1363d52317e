/*
 * Receives results that the native Android SDK sends back, by method name, to the GameObject this
 * component lives on. It turns them into state on SQWanSdkManager.Instance or into calls to
 * registered Action handlers. Login and account-change results are JSON objects, parsed with
 * JsonFx into string dictionaries. An empty token raises a shared count that
 * SQWanSdkManager.CallLoginRetry acts on. SQWanSdkManager creates the GameObject and this
 * component and passes the object's name to native; SQWanIapAndroid fills the payment handlers.
 */
using System;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

public class SQWanHelper
    : MonoBehaviour
{
    #region callback from native

    /// <summary>
    /// Runs once native init reports success. Listeners are registered and the app config is
    /// requested before Inited is set, and the preloader is told last. The config answer arrives
    /// later, through OnGetAppConfig.
    /// </summary>
    private void OnInitSuccess()
    {
        SQWanSdkManager.Instance.RegisterListeners();
        SQWanSdkManager.Instance.CallGetAppConfig();

        SQWanSdkManager.Instance.Inited = true;

        Preloader.inst.On37InitSuccess();
    }

    /// <summary>
    /// Takes the token from the JSON result, marks the player logged in and schedules a deep
    /// restart so the game reloads under the new account. Unlike the login path, this path makes no
    /// empty-token check and no retry.
    /// </summary>
    private void OnSwitchAccountClickAndSuccess(string result)
    {
        Log("OnSwitchAccountClickAndSuccess");

        var jsonIn = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, string>>(result);
        var newToken = jsonIn["token"] as string;

        SQWanSdkManager.Instance.Token = newToken;
        SQWanSdkManager.Instance.IsLoggedInGame = true;
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }

    private void OnLogoutClicked(string result)
    {
        Log(string.Format("OnLogoutClicked {0}", result));
        SQWanSdkManager.Instance.Logout();
    }

    /// <summary>
    /// Counts consecutive empty-token answers across both login and account-change results. Because
    /// it is static, the count is shared and survives a new helper instance. It goes back to 0 only
    /// when a success or failure handler runs. Example: four empty tokens in a row give counts 1 to
    /// 4, and each one asks native to log in again. The fifth reaches SQWanSdkManager.MaxRetry and
    /// shows the restart dialog instead.
    /// </summary>
    private static int retryTimes = 0;
    private void OnLoginSuccess(string result)
    {
        Log("OnLoginSuccess");

        var jsonIn = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, string>>(result);
        var token = jsonIn["token"] as string;
        // A null or empty token is not stored. The count rises and the retry decision is left to
        // CallLoginRetry.
        if(string.IsNullOrEmpty(token))
        {
			retryTimes++;
            SQWanSdkManager.Instance.CallLoginRetry(retryTimes, SQWanSdkManager.LoginRetry.EmptyToken);
            return;
        }
        SQWanSdkManager.Instance.Token = token;
        // The token is saved even when no handler is set, but the retry count is cleared only when
        // a handler exists.
        if (LoginSuccessHandler != null)
        {
			retryTimes = 0;
            LoginSuccessHandler();
        }
    }

    private void OnLoginFailure(string result)
    {
        Log(string.Format("OnLoginFailure {0}", result));
        if (LoginFailureHandler != null)
        {
			retryTimes = 0;
            LoginFailureHandler();
        }
    }

    /// <summary>
    /// Uses the same token and retry handling as OnLoginSuccess and reports through the same
    /// LoginSuccessHandler.
    /// </summary>
    private void OnChangeAccountSuccess(string result)
    {
        Log("OnChangeAccountSuccess");

        var jsonIn = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, string>>(result);
        var token = jsonIn["token"] as string;
        if(string.IsNullOrEmpty(token))
        {
			retryTimes++;
            SQWanSdkManager.Instance.CallLoginRetry(retryTimes, SQWanSdkManager.LoginRetry.EmptyToken);
            return;
        }
        SQWanSdkManager.Instance.Token = token;
        if (LoginSuccessHandler != null)
        {
			retryTimes = 0;
            LoginSuccessHandler();
        }
    }

    private void OnChangeAccountFailure(string result)
    {
        Log(string.Format("OnChangeAccountFailure {0}", result));
        if (LoginFailureHandler != null)
        {
			retryTimes = 0;
            LoginFailureHandler();
        }
    }

    /// <summary>
    /// Stores gid, pid and refer, which Cn37AccountReady needs alongside the token.
    /// </summary>
    private void OnGetAppConfig(string result)
    {
        Log(string.Format("OnGetAppConfig {0}", result));
        var jsonIn = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, string>>(result);

        var gid = jsonIn["gid"] as string;
        var pid = jsonIn["pid"] as string;
        var refer = jsonIn["refer"] as string;

        SQWanSdkManager.Instance.GID = gid;
        SQWanSdkManager.Instance.PID = pid;
        SQWanSdkManager.Instance.Refer = refer;
    }

    private void OnExitClicked(string result)
    {
        Log(string.Format("OnExitClicked {0}", result));
        GameEngine.Instance.QuitGame();
    }

    private void OnPaymentSuccess(string result)
    {
        Log(string.Format("OnPaymentSuccess {0}", result));
        if (PaymentSuccessHandler != null)
        {
            PaymentSuccessHandler();
        }

    }

    private void OnPaymentFailure(string result)
    {
        Log(string.Format("OnPaymentFailure {0}", result));
        if (PaymentFailureHandler != null)
        {
            PaymentFailureHandler();
        }
    }

    #endregion

    private void Log(string msg)
    {
        SQWanSdkManager.Log(msg);
    }

    #region callback handler register

    /// <summary>
    /// These are set by SQWanSdkManager.SetLoginSuccessHandler and SetLoginFailureHandler and by
    /// the SQWanIapAndroid constructor. A null handler makes the matching callback only log.
    /// </summary>
    public Action LoginSuccessHandler;
    public Action LoginFailureHandler;
    public Action PaymentSuccessHandler;
    public Action PaymentFailureHandler;

    #endregion
}
