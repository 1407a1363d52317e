using UI;
using UnityEngine;

/// <summary>
/// Shows one kingdom title: its icon and name, the king's benefits when the title is the king's,
/// and, when asked for (no caller asks), its view button.
/// </summary>
public class KingdomTitleInfoPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public long kingdomId;
		public WonderTitleInfo wonderTitleInfo;
		public bool showKingBenefit;
		public bool needViewInfo;
	}

	public UITexture titleIcon;
	public UILabel titleName;
	public GameObject kingBenefitNode;
	public UIButton viewInfoButton;

	private Parameter _parameter;

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		_parameter = orgParam as Parameter;
		BuilderFactory.Instance.HandyBuild(titleIcon, "Texture/Kingdom/" + _parameter.wonderTitleInfo.icon, null);
		titleName.text = _parameter.wonderTitleInfo.Name;
		NGUITools.SetActive(kingBenefitNode, _parameter.showKingBenefit);
		NGUITools.SetActive(viewInfoButton.gameObject, _parameter.needViewInfo);
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
