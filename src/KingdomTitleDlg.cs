using System.Collections;
using System.Collections.Generic;
using DB;
using UI;

/// <summary>
/// The king's title management of kingdom kingdomId; needNominateUserId, when not 0, is the player
/// the king came to give a title to. The titles (the config's, as wonder:loadTitleInfo last
/// updated them) are shown one at a time; the title shown is given to that player
/// ("wonder:nominateTitle", our reading of the call), whose changed row comes back.
/// </summary>
public class KingdomTitleDlg : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public long kingdomId;
		public long needNominateUserId;
	}

	public UITexture titleIcon;
	public UILabel titleName;
	public UILabel nomineeName;
	public UIButton nominateButton;

	private Parameter _param;
	private List<WonderTitleInfo> _titles;
	private int _index;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_param = orgParam as Parameter ?? new Parameter();
		_titles = ConfigManager.inst.DB_WonderTitle.GetRows();
		_index = 0;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		BuilderFactory.Instance.Release(titleIcon);
	}

	void UpdateUI()
	{
		UserData nominee = DBManager.inst.DB_User.Get(_param.needNominateUserId);
		nomineeName.text = nominee != null ? nominee.userName : string.Empty;
		nominateButton.isEnabled = nominee != null && _titles.Count > 0 && PlayerData.inst.userData.IsKing;
		if (_titles.Count == 0)
			return;
		titleName.text = _titles[_index].Name;
		BuilderFactory.Instance.HandyBuild(titleIcon, "Texture/Kingdom/" + _titles[_index].icon);
	}

	public void OnNextClick()
	{
		_index = Utils.RingStep(_index, 1, _titles.Count);
		UpdateUI();
	}

	public void OnPreviousClick()
	{
		_index = Utils.RingStep(_index, -1, _titles.Count);
		UpdateUI();
	}

	public void OnNominateClick()
	{
		if (_titles.Count == 0 || _param.needNominateUserId == 0)
			return;
		Hashtable postData = new Hashtable();
		postData["target_world_id"] = _param.kingdomId;
		postData["target_uid"] = _param.needNominateUserId;
		postData["title_id"] = _titles[_index].id;
		MessageHub.inst.GetPortByAction("wonder:nominateTitle").SendRequest(postData, (ret, data) =>
		{
			if (ret)
				UIManager.inst.toast.Show(Utils.XLAT("toast_kingdom_title_nominated"));
		}, true);
	}

	public void OnTitleInfoClick()
	{
		if (_titles.Count == 0)
			return;
		UIManager.inst.OpenPopup("Wonder/KingdomTitleInfoPopup", new KingdomTitleInfoPopup.Parameter
		{
			kingdomId = _param.kingdomId,
			wonderTitleInfo = _titles[_index],
			showKingBenefit = _titles[_index].id == "1",
			needViewInfo = false
		});
	}
}
