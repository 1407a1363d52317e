using UI;
using UnityEngine;

/// <summary>
/// Shows the hero a summon or a hero card gave; with showButton the summon-again button is shown
/// for the kind of summon in heroRecruitData.
/// </summary>
public class HeroRecruitLuckyDrawDialog : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public HeroRecruitPayloadData heroPayload;
		public bool showButton;
		public HeroRecruitDataGold heroRecruitData;
	}

	public GameObject buttonRoot;
	public GameObject newMark;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		buttonRoot.SetActive(_parameter.showButton && _parameter.heroRecruitData != null);
		newMark.SetActive(_parameter.heroPayload != null && _parameter.heroPayload.isNew);
	}

	public void OnCloseClicked()
	{
		UIManager.inst.CloseDlg();
	}
}
