using System.Collections;
using UI;

/// <summary>
/// Renames the player's city, opened from the stronghold's screen. The input starts with the
/// city's name; the server's reply changes the city row, whose new name the stronghold's screen
/// hears of through Events.OnCityRenamed.
/// </summary>
public class CityInfoRename : Dialog
{
	public UIInput m_NameInput;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		m_NameInput.value = PlayerData.inst.playerCityData.cityName;
	}

	public void OnConfirmBtnPressed()
	{
		string name = m_NameInput.value.Trim();
		if (name.Length == 0 || name == PlayerData.inst.playerCityData.cityName || IllegalWordsUtils.WarningIllegalWords(name))
			return;
		Hashtable postData = new Hashtable();
		postData[ServerConst.str_city_name] = name;
		MessageHub.inst.GetPortByAction("City:changeName").SendRequest(postData, (bool ret, object data) =>
		{
			if (ret)
				UIManager.inst.CloseDlg();
		}, true);
	}

	public void OnBackBtnPressed()
	{
		UIManager.inst.CloseDlg();
	}
}
