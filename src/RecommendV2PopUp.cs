/*
 * Shows a review prompt, optionally with a congratulation line for a stronghold level, and reports
 * the player's answer as an analytics event. OnOpen reads a Parameter and keeps its auto flag for
 * the event. A positive level marks that level's prompt as shown, locks escape, pauses the
 * tutorial and fills desc. Accepting runs OnDisplay, which sends goto_review, closes the popup,
 * opens the store or comment link and requests the comment reward. OnClose always unlocks escape
 * and resumes the tutorial, and sends reject_review only when OnDisplay has not run.
 */
using UnityEngine;

public class RecommendV2PopUp : UI.Popup
{
    public UILabel desc;
    bool _autoShow = false;
    bool _needToPushBi = true;

    /// <summary>
    /// One analytics field. The key defaults to loading_step, but both uses here overwrite it.
    /// </summary>
    public class BIStep 
    {
        public string value;
        public string key = "loading_step";
    }

    /// <summary>
    /// Payload for PushBI after Utils.Object2Json: d_c1 carries the stronghold level and d_c2
    /// whether the prompt appeared automatically or manually.
    /// </summary>
    public class BIDataFormat
    {
        public BIStep d_c1;
        public BIStep d_c2;
        public BIStep d_c3;
    }

    /// <summary>
    /// A level above zero turns on the congratulation text and the per-level flag. The auto flag
    /// only labels the analytics event.
    /// </summary>
    public class Parameter : UI.Popup.PopupParameter
    {
        public int level;
        public bool auto;
    }

    public RecommendV2PopUp()
    {

    }

    public void OnCloseHandler()
    {
        UI.UIManager.inst.ClosePopup(ID, null);
    }

    public void OnDisplay()
    {
        // Cleared before OnCloseHandler, so the OnClose that closing triggers does not also send
        // reject_review.
        _needToPushBi = false;
        BIStep step1 = new BIStep();
        // For a stronghold at level 12 this gives value "12" under key "level".
        step1.value = PlayerData.inst.CityData.mStronghold.mLevel.ToString();
        step1.key = "level";

        BIStep step2 = new BIStep();
        step2.value = _autoShow ? "auto" : "manual";
        step2.key = "type";
        BIDataFormat format = new BIDataFormat();
        format.d_c1 = step1;
        format.d_c2 = step2;
        string json = Utils.Object2Json(format);
        NetWorkDetector.Instance.PushBI("goto_review", json);

        // The popup closes first, then the store or link opens, and only after that is the reward
        // requested.
        OnCloseHandler();
        Open();
        RequestManager.inst.SendLoader("gift:commentReward", null, null, true, false);
    }

    private void Open()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                {
                    // Special channels, except those matching the T2T3 or MJ1 defines, use the
                    // configured comment link instead of Google Play. With no current game or an
                    // empty link nothing opens, but OnDisplay still requests the reward.
                    if (CustomDefine.IsSpecialChannel() && !CustomDefine.IsT2T3Define() && !CustomDefine.IsMJ1Define())
                    {
                        GameStaticInfo gameStaticInfo = ConfigManager.inst.DB_MoreGame.GetCurrentGame();
                        if (gameStaticInfo != null && !string.IsNullOrEmpty(gameStaticInfo.CommentLink))
                        {
                            Application.OpenURL(gameStaticInfo.CommentLink);   
                        }
                    }
                    else
                        OpenGoogleStore();
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                {
                    OpenAppStore();
                }
                break;
            default:
                break;
        }
    }

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        Parameter param = orgParam as Parameter;
        // When desc is unassigned, all of this is skipped, including storing _autoShow.
        if ((UnityEngine.Object)desc != (UnityEngine.Object)null)
        {
            _autoShow = param.auto;
            if (param.level > 0)
            {
                // For level 10 this stores 1 under "recommend_10" for the current player's uid.
                PlayerPrefsEx.SetIntByUid("recommend_" + param.level, 1);
                GameEngine.Instance.LockEscape();
                TutorialManager.Instance.Pause();

                // The level is passed as the formatting argument of the localized congratulation
                // text.
                desc.text = Utils.XLAT("stronghold_level_congratulations_description", 0, param.level);
                desc.gameObject.SetActive(true);
            }
            else
            {
                desc.gameObject.SetActive(false);
            }
        }
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Undoes the escape lock and tutorial pause that OnOpen applies for a positive level.
        GameEngine.Instance.UnLockEscape();
        TutorialManager.Instance.Resume();

        // Still true unless OnDisplay ran, so closing the popup any other way counts as a
        // rejection.
        if (_needToPushBi)
        {
            BIStep step1 = new BIStep();
            step1.value = PlayerData.inst.CityData.mStronghold.mLevel.ToString();
            step1.key = "level";

            BIStep step2 = new BIStep();
            step2.value = _autoShow ? "auto" : "manual";
            step2.key = "type";
            BIDataFormat format = new BIDataFormat();
            format.d_c1 = step1;
            format.d_c2 = step2;
            string json = Utils.Object2Json(format);
            NetWorkDetector.Instance.PushBI("reject_review", json);
        }
    }

    private void OpenAppStore()
    {
    }

    private void OpenGoogleStore()
    {
        AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        string packageName = currentActivity.Call<string>("getPackageName");
        if (string.IsNullOrEmpty(packageName))
        {
            packageName = "com.ixnelix.kingofavalon";   
        }
        AndroidJavaObject javaObject = uri.CallStatic<AndroidJavaObject>("parse", "market://details?id=" + packageName);
        AndroidJavaClass intentObject = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", new object[]
        {
            intentObject.GetStatic<string>("ACTION_VIEW"),
            javaObject
        });
        currentActivity.Call("startActivity", intent);
    }
}
