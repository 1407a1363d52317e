using System.Collections.Generic;
using UI;

/// <summary>
/// An R4 or R5 member summons the alliance's servant hero: the heroes of the celebration table
/// are shown one at a time (the alliance's own first), and the one shown is summoned.
/// </summary>
public class ValhallaAllianceSummonPopup : Popup
{
	public UILabel heroName;
	public UITexture heroImage;
	public UIButton summonButton;

	private List<ValhallaAllianceCelebrationMainInfo> _heroes;
	private int _index;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_heroes = ConfigManager.inst.DB_AllianceCelebrationMain.GetRows();
		_heroes.RemoveAll(h => h.id == "celebration_default");
		DB.AllianceData alliance = PlayerData.inst.allianceData;
		_index = alliance == null ? 0 : System.Math.Max(0, _heroes.FindIndex(h => h.internalId == alliance.servantId));
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		BuilderFactory.Instance.Release(heroImage);
	}

	void UpdateUI()
	{
		summonButton.isEnabled = _heroes.Count > 0;
		if (_heroes.Count == 0)
			return;
		heroName.text = _heroes[_index].LocName;
		BuilderFactory.Instance.HandyBuild(heroImage, _heroes[_index].ImagePath);
	}

	public void OnNextClick()
	{
		_index = Utils.RingStep(_index, 1, _heroes.Count);
		UpdateUI();
	}

	public void OnPreviousClick()
	{
		_index = Utils.RingStep(_index, -1, _heroes.Count);
		UpdateUI();
	}

	public void OnSummonClick()
	{
		if (_heroes.Count == 0)
			return;
		ValhallaPayload.Instance.SendHeroSummonRequest((ret, data) =>
		{
			if (!ret)
				return;
			UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_summon_success"));
			UIManager.inst.ClosePopup(ID);
		}, _heroes[_index].internalId);
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
