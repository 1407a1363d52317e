/*
 * Popup for editing the alliance public announcement. OnShow stores the caller's callback,
 * prefills the input and installs a validator that caps length and blocks newlines. Confirm sends
 * the filtered text to the server and closes the popup only on success. Whenever the popup hides,
 * the stored callback runs so the caller can refresh.
 */
using UI;
using System;
using System.Text;
using System.Collections;

public class AllianceChangePublicMessagePopup : Popup
{
    public UILabel title;

    public UILabel tip1;

    public UILabel tip2;

    public UILabel mottonLabel;

    public UIInput inputLabel;

    public UIButton confirmBtn;

    Action publicMessageChangeCallBack;

    public class Parameter : PopupParameter
    {       
        public Action publicMessageChangeCallBack;
        public string originalAnnouncement = string.Empty;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // OnShow requires a Parameter: the cast result is used without a null check.
        Parameter p = orgParam as Parameter;
        publicMessageChangeCallBack = p.publicMessageChangeCallBack;
        inputLabel.value = p.originalAnnouncement;
        inputLabel.onValidate = InputValidator;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);        
        // Runs on any hide, whether after a successful update or a plain close.
        if (publicMessageChangeCallBack != null)
        {
            publicMessageChangeCallBack();
        }
    }

    public void OnConfirmBtnClick()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        // Takes the text from mottonLabel and passes it through the illegal-word filter before it
        // goes to the server.
        postData.Add("content", IllegalWordsUtils.Filter(mottonLabel.text));
        MessageHub.inst.GetPortByAction("Alliance:updateAnnouncement").SendRequest(postData, UpdageAnnouncementCallback);
    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// On failure the popup stays open so the text can be edited and sent again.
    /// </summary>
    void UpdageAnnouncementCallback(bool ret, object data)
    {
        if (ret)
        {
            OnCloseBtnClick();
        }
    }

    /// <summary>
    /// NGUI validator: returning '\0' rejects the typed character, and returning addedChar accepts
    /// it.
    /// </summary>
    char InputValidator(string text, int charIndex, char addedChar)
    {
        // The limit counts UTF-8 bytes of the current text, not characters. For example, 50
        // three-byte characters reach 150 and block any further input.
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        if (bytes.Length >= 150)
        {
            return '\0';
        }

        // Newlines are rejected so the announcement stays on one line.
        if (addedChar == '\n')
        {
            return '\0';
        }

        return addedChar;
    }
}
