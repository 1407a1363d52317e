/*
 * Asks the server for one alliance matching the player's alliance language and shows it. Joining
 * goes through AllianceManager.JoinAlliance and, on success, closes this popup and the current
 * dialog.
 */
using System.Collections;
using UI;

/// <summary>
/// The second variant of the join welcome (AllianceJoinDlg opens it while the player has not yet
/// joined): it offers one recommended alliance that the player joins at once.
/// </summary>
public class AllianceJoinBPopup : Popup
{
	public AllianceSymbol m_AllianceSymbol;
	public UILabel m_AllianceName;
	public UILabel m_Language;
	public UIButton m_JoinButton;

	private AllianceSearchItemData m_Recommended;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		// The join button stays hidden until a usable recommendation arrives.
		m_JoinButton.gameObject.SetActive(false);
		Hashtable data = new Hashtable();
		data["lang"] = Language.Instance.GetAllianceLanguage();
		MessageHub.inst.GetPortByAction("Alliance:recommendOneAlliance").SendRequest(data, (ret, orgData) =>
		{
			Hashtable hash = orgData as Hashtable;
			// The popup may have been destroyed before the reply, in which case nothing is drawn.
			if (!ret || hash == null || this == null)
				return;
			AllianceSearchItemData item = new AllianceSearchItemData();
			item.Decode(hash);
			// An id of 0 means no alliance was recommended, and the button stays hidden.
			if (item.allianceID == 0)
				return;
			m_Recommended = item;
			m_AllianceSymbol.SetSymbols(item.symbolCode);
			m_AllianceName.text = string.Format("[{0}]{1}", item.tag, item.name);
			m_Language.text = Language.Instance.GetLanguageName(item.language);
			m_JoinButton.gameObject.SetActive(true);
		}, true);
	}

	public void OnJoinClick()
	{
		if (m_Recommended == null)
			return;
		AllianceManager.Instance.JoinAlliance(m_Recommended.allianceID, (ret, data) =>
		{
			if (!ret)
				return;
			UIManager.inst.ClosePopup(ID);
			UIManager.inst.CloseDlg();
			// The toast names the joined alliance from the stored recommendation.
			UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_join", "Alliance_Name", m_Recommended.name));
		});
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
