using System.Collections;
using DB;
using UI;

/// <summary>
/// The popup that follows an application to an alliance, for the alliance in its Parameter: the
/// player may send the alliance's leader a message with the application.
/// </summary>
public class AllianceApplication : Popup
{
	public UILabel m_AllianceName;
	public UIInput m_MessageInput;
	public UIButton m_SendButton;

	private long m_AllianceId;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		if (param != null)
			m_AllianceId = param.allianceId;
		AllianceData alliance = DBManager.inst.DB_Alliance.Get(m_AllianceId);
		m_AllianceName.text = alliance != null ? alliance.allianceFullName : string.Empty;
		m_MessageInput.value = string.Empty;
	}

	public void OnSendClick()
	{
		AllianceData alliance = DBManager.inst.DB_Alliance.Get(m_AllianceId);
		string text = m_MessageInput.value.Trim();
		if (alliance == null || string.IsNullOrEmpty(text))
		{
			OnCloseClick();
			return;
		}
		if (IllegalWordsUtils.WarningIllegalWords(text))
			return;
		ArrayList to = new ArrayList();
		to.Add(alliance.creatorId);
		PlayerData.inst.mail.API.SendMail(to, text, OnCloseClick);
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public class Parameter : Popup.PopupParameter
	{
		public long allianceId;
	}
}
