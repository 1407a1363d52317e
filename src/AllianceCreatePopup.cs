using System.Collections;
using UI;

/// <summary>
/// Founds an alliance: its name (3 to 20 bytes, checked as a rename is), its tag (3 or 4 letters)
/// and the player's language. Below city level 6 it costs 200 gold, as AllianceJoinDlg shows. On
/// success the player leads the new alliance and the join dialog under it closes.
/// </summary>
public class AllianceCreatePopup : Popup
{
	public UIInput m_NameInput;
	public UIInput m_TagInput;
	public UILabel m_NameTip;
	public UILabel m_Price;
	public UIButton m_CreateButton;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		m_NameInput.onValidate = Utils.AllianceNameValidator;
		m_NameTip.text = Utils.XLAT("alliance_name_conditions");
		bool free = PlayerData.inst.playerCityData.level >= 6;
		m_Price.gameObject.SetActive(!free);
		Utils.SetPriceToLabel(m_Price, free ? 0 : 200);
	}

	public void OnCreateClick()
	{
		string name = AllianceManager.SanitizeName(m_NameInput.value);
		string tag = m_TagInput.value.Trim();
		int bytes = System.Text.Encoding.UTF8.GetBytes(name).Length;
		if (bytes < 3 || bytes > 20 || tag.Length < 3 || tag.Length > 4)
		{
			m_NameTip.text = Utils.XLAT("alliance_create_name_reminder");
			return;
		}
		if (IllegalWordsUtils.WarningIllegalWords(name) || IllegalWordsUtils.WarningIllegalWords(tag))
			return;
		AllianceManager.Instance.CreateAlliance(name, tag, Language.Instance.GetAllianceLanguage(), OnCreated);
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}

	void OnCreated(bool ret, object data)
	{
		if (!ret)
		{
			long errno = 0;
			DB.DatabaseTools.UpdateData(data as Hashtable, "errno", ref errno);
			m_NameTip.text = Utils.XLAT(errno == 1004021 ? "exception_1004021" : "alliance_create_name_reminder");
			return;
		}
		UIManager.inst.ClosePopup(ID);
		UIManager.inst.CloseDlg();
		UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_create_success"));
	}
}
