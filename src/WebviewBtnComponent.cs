/*
 * Opens a survey form in the in-game webview, with the player's id filled into the address. The
 * form used depends on the build channel and the current language.
 */
using UnityEngine;

public class WebviewBtnComponent : MonoBehaviour
{
    public string urlCNChinese = @"https://survey.example/s/SURVEY_ID/?user={0}";

    public string urlCNOther = @"https://docs.google.com/forms/d/e/YOUR_FORM_ID_CN/viewform?entry.YOUR_ENTRY_ID={0}";
    public string urlGlobal = @"https://docs.google.com/forms/d/e/YOUR_FORM_ID_GLOBAL/viewform?entry.YOUR_ENTRY_ID={0}";

    public void OnClick()
    {
        // The Ixnelix id is preferred, and the account id is used when it is empty.
        string userid = AccountManager.Instance.IxnelixID;
        if (string.IsNullOrEmpty(userid))
        {
            userid = AccountManager.Instance.AccountId;
        }
        // The global form is used unless this is a special channel that is not MJ1. In that case,
        // zh-TW and zh-CN players get the Chinese form and everyone else gets the other form.
        if (!CustomDefine.IsSpecialChannel() || CustomDefine.IsMJ1Define())
        {
            string url = string.Format(urlGlobal, userid);
            WebviewSystem.Instance.Start(url);
        }
        else
        {
            if (QuadaNo.Localization.Instance.CurrentLanguage == "zh-TW" || QuadaNo.Localization.Instance.CurrentLanguage == "zh-CN")
            {
                string url = string.Format(urlCNChinese, userid);
                WebviewSystem.Instance.Start(url);
            }
            else
            {
                string url = string.Format(urlCNOther, userid);
                WebviewSystem.Instance.Start(url);
            }
        }
    }
}
