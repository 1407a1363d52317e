using UI;
using UnityEngine;

/// <summary>
/// A moderator's choice of the mail to write (our reading of the path: the mail screen opens it
/// for moderators in place of the composer). A player mail opens the composer; a moderator mail is
/// written here, to one player by name, and sent as a moderator mail (Mail:sendModMail); once sent,
/// a toast says so and the popup closes.
/// </summary>
public class MailTypePopup : Popup
{
	public UIButton playerMailBtn;
	public UIButton modMailBtn;
	public UIButton sendBtn;
	public UIButton closeBtn;
	public GameObject typePage;
	public GameObject modMailPage;
	public UIInput recipientInput;
	public UIInput contentInput;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		typePage.SetActive(true);
		modMailPage.SetActive(false);
		recipientInput.value = string.Empty;
		contentInput.value = string.Empty;
		EventDelegate.Add(playerMailBtn.onClick, OnPlayerMailBtnPressed);
		EventDelegate.Add(modMailBtn.onClick, OnModMailBtnPressed);
		EventDelegate.Add(sendBtn.onClick, OnSendBtnPressed);
		EventDelegate.Add(closeBtn.onClick, OnCloseBtnPressed);
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		EventDelegate.Remove(playerMailBtn.onClick, OnPlayerMailBtnPressed);
		EventDelegate.Remove(modMailBtn.onClick, OnModMailBtnPressed);
		EventDelegate.Remove(sendBtn.onClick, OnSendBtnPressed);
		EventDelegate.Remove(closeBtn.onClick, OnCloseBtnPressed);
	}

	public void OnPlayerMailBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
		UIManager.inst.OpenDlg("Mail/MailComposeDlg", null, true, true, true, false);
	}

	public void OnModMailBtnPressed()
	{
		typePage.SetActive(false);
		modMailPage.SetActive(true);
	}

	public void OnSendBtnPressed()
	{
		string name = recipientInput.value.Trim();
		string content = contentInput.value;
		if (name.Length == 0 || content.Trim().Length == 0)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_mail_no_recipient_or_content"));
			return;
		}
		PlayerData.inst.mail.API.GetUserInfoByUsername(name, uid =>
		{
			PlayerData.inst.mail.API.SendModMail(uid, IllegalWordsUtils.Filter(content), () =>
			{
				UIManager.inst.toast.Show(Utils.XLAT("toast_mail_sent_success"));
				UIManager.inst.ClosePopup(ID);
			});
		}, () => UIManager.inst.toast.Show(Utils.XLAT("toast_mail_recipient_not_found") + " " + name));
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
