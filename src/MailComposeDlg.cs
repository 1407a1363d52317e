using System.Collections.Generic;
using UI;

/// <summary>
/// The mail composer. Opened with a Parameter it starts addressed to the given user names; the
/// names are written, separated by ";", into the recipient input.
/// </summary>
public class MailComposeDlg : Dialog
{
	public UIInput m_RecipientInput;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		if (param != null && param.recipents != null && m_RecipientInput != null)
			m_RecipientInput.value = string.Join(";", param.recipents.ToArray());
	}

	public class Parameter : Dialog.DialogParameter
	{
		public List<string> recipents;
	}
}
