using UI;
using UnityEngine;

/// <summary>
/// Shows the hero a summon or a hero card gave: its name and portrait, and the "new" mark when the
/// player did not have it before; with showButton the summon-again button is shown for the kind of
/// summon in heroRecruitData. The close button closes it.
/// </summary>
public class HeroRecruitLuckyDrawDialog : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public HeroRecruitPayloadData heroPayload;
		public bool showButton;
		public HeroRecruitDataGold heroRecruitData;
	}

	public UILabel heroName;
	public UITexture heroPortrait;
	public UIButton closeButton;
	public GameObject buttonRoot;
	public GameObject newMark;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		buttonRoot.SetActive(_parameter.showButton && _parameter.heroRecruitData != null);
		newMark.SetActive(_parameter.heroPayload != null && _parameter.heroPayload.isNew);
		ParliamentHeroInfo hero = _parameter.heroPayload != null ? ConfigManager.inst.DB_ParliamentHero.Get(_parameter.heroPayload.heroId) : null;
		heroName.text = hero != null ? hero.Name : string.Empty;
		LegendInfo legend = hero != null ? ConfigManager.inst.DB_Legend.GetLegendInfo(hero.internalId) : null;
		if (legend != null)
		{
			BuilderFactory.Instance.HandyBuild(heroPortrait, legend.ImagePath, null);
		}
		EventDelegate.Add(closeButton.onClick, OnCloseClicked);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		BuilderFactory.Instance.Release(heroPortrait);
	}

	public void OnCloseClicked()
	{
		UIManager.inst.CloseDlg();
	}
}
