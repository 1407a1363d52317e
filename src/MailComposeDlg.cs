using System.Collections;
using System.Collections.Generic;
using UI;

/// <summary>
/// The mail composer. Opened with a Parameter it starts addressed to the given user names; the
/// names are written, separated by ";", into the recipient input. Its recipient button picks names
/// from the player's contacts and alliance (MailSelectionPopup) into the input. Sending looks each
/// name up on the server, then sends the text to all of them and closes.
/// </summary>
public class MailComposeDlg : Dialog
{
	public UIInput m_RecipientInput;
	public UIInput m_ContentInput;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		m_RecipientInput.value = param != null && param.recipents != null ? string.Join(";", param.recipents.ToArray()) : string.Empty;
		m_ContentInput.value = string.Empty;
	}

	/// <summary>The names in the recipient input, each once.</summary>
	List<string> Recipients()
	{
		List<string> names = new List<string>();
		foreach (string name in m_RecipientInput.value.Split(';'))
		{
			if (name.Trim().Length > 0 && !names.Contains(name.Trim()))
				names.Add(name.Trim());
		}
		return names;
	}

	public void OnRecipientBtnPressed()
	{
		MailSelectionPopup.Parameter param = new MailSelectionPopup.Parameter();
		param.targets = Recipients();
		param.callback = names => m_RecipientInput.value = string.Join(";", names.ToArray());
		UIManager.inst.OpenPopup("Mail/MailSelectionPopup", param);
	}

	public void OnSendBtnPressed()
	{
		List<string> names = Recipients();
		string content = m_ContentInput.value;
		if (names.Count == 0 || content.Trim().Length == 0)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_mail_no_recipient_or_content"), null, 3f);
			return;
		}
		SendTo(names, new ArrayList(), content);
	}

	/// <summary>Looks the names up one after another; an unknown name stops the sending.</summary>
	void SendTo(List<string> names, ArrayList uids, string content)
	{
		if (uids.Count == names.Count)
		{
			PlayerData.inst.mail.API.SendMail(uids, IllegalWordsUtils.Filter(content), () =>
			{
				UIManager.inst.toast.Show(Utils.XLAT("toast_mail_sent_success"), null, 3f);
				UIManager.inst.CloseDlg();
			});
			return;
		}
		string name = names[uids.Count];
		PlayerData.inst.mail.API.GetUserInfoByUsername(name, uid =>
		{
			uids.Add(uid);
			SendTo(names, uids, content);
		}, () => UIManager.inst.toast.Show(Utils.XLAT("toast_mail_recipient_not_found") + " " + name, null, 3f));
	}

	public void OnBackBtnPressed()
	{
		UIManager.inst.BackToPreDlg();
	}

	public class Parameter : Dialog.DialogParameter
	{
		public List<string> recipents;
	}
}
