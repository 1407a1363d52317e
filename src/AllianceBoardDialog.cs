using DB;
using UI;

/// <summary>
/// The message board of an alliance, opened for the alliance in its Parameter: its name, tag and
/// public message, and a message the player leaves for its members (an alliance mail).
/// </summary>
public class AllianceBoardDialog : Dialog
{
	public AllianceSymbol m_AllianceSymbol;
	public UILabel m_AllianceName;
	public UILabel m_Message;
	public UIInput m_Input;

	private AllianceData m_AllianceData;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		if (param != null)
			m_AllianceData = param.allianceData;
		if (m_AllianceData == null)
			return;
		m_AllianceSymbol.SetSymbols(m_AllianceData.allianceSymbolCode);
		m_AllianceName.text = m_AllianceData.allianceFullName;
		m_Message.text = string.IsNullOrEmpty(m_AllianceData.publicMessage) ? I2.Loc.ScriptLocalization.Get("alliance_no_motto_description") : m_AllianceData.publicMessage;
		m_Input.value = string.Empty;
	}

	public void OnPostClick()
	{
		string text = m_Input.value.Trim();
		if (m_AllianceData == null || string.IsNullOrEmpty(text) || IllegalWordsUtils.WarningIllegalWords(text))
			return;
		PlayerData.inst.mail.API.SendAllianceMail(m_AllianceData.allianceId, text, () =>
		{
			m_Input.value = string.Empty;
			UIManager.inst.toast.Show(Utils.XLAT("toast_mail_sent"));
		});
	}

	public class Parameter : Dialog.DialogParameter
	{
		public AllianceData allianceData;
	}
}
