using UI;

/// <summary>
/// The alliance's Valhalla hall (opened by ValhallaPayload.OpenValhallaMainUI once the member
/// info is in): the player's valor coins and the alliance's sacrifice crystals and prestige, and
/// the doors to the hall's store, ceremony, achievements and celebration.
/// </summary>
public class ValhallaMainDlg : Dialog
{
	public UILabel valorCoinCount;
	public UILabel crystalCount;
	public UILabel prestigeCount;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		ValhallaPayload.Instance.OnSacrificeCountChangeEvent += UpdateUI;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		ValhallaPayload.Instance.OnSacrificeCountChangeEvent -= UpdateUI;
	}

	void UpdateUI()
	{
		DB.AllianceData alliance = PlayerData.inst.allianceData;
		valorCoinCount.text = Utils.FormatThousands(PlayerData.inst.userData.ValorCoin.ToString());
		crystalCount.text = Utils.FormatThousands((alliance != null ? alliance.SacrificeCrystal : 0).ToString());
		prestigeCount.text = Utils.FormatThousands((alliance != null ? alliance.weeklyPrestige : 0).ToString());
	}

	public void OnStoreClick()
	{
		ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaStoreDlg");
	}

	public void OnCeremonyClick()
	{
		ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaCeremonyDlg");
	}

	public void OnAchievementClick()
	{
		ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaAchievementDlg");
	}

	public void OnCelebrationClick()
	{
		ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaAllianceCelebrationDlg");
	}
}
