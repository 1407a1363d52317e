using System.Collections.Generic;
using UI;

/// <summary>
/// The lord titles (opened from a lord title item and from a title's detail): the displayed
/// titles of the config in their sort order, one at a time, with whether the player holds it and
/// wears it; the detail button opens the title's detail popup, where it is put on.
/// </summary>
public class LordTitleDlg : Dialog
{
	public UITexture avatorIcon;
	public UILabel titleName;
	public UILabel titleState;
	public UILabel pageLabel;

	private List<LordTitleMainInfo> _titles;
	private int _index;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_titles = ConfigManager.inst.DB_LordTitleMain.GetRows();
		_titles.RemoveAll(t => t.display == 0);
		_titles.Sort((a, b) => a.sortId.CompareTo(b.sortId));
		// The title worn comes first.
		_index = System.Math.Max(0, _titles.FindIndex(t => LordTitlePayload.Instance.IsAvatorActivated(t.internalId)));
		LordTitlePayload.Instance.OnLordTitleDataUpdate += UpdateUI;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		LordTitlePayload.Instance.OnLordTitleDataUpdate -= UpdateUI;
		BuilderFactory.Instance.Release(avatorIcon);
	}

	void UpdateUI()
	{
		pageLabel.text = string.Format("{0}/{1}", _titles.Count == 0 ? 0 : _index + 1, _titles.Count);
		if (_titles.Count == 0)
			return;
		LordTitleMainInfo title = _titles[_index];
		titleName.text = title.LocName + LordTitlePayload.Instance.GetAvatorNameTimeSuffix(title.internalId, true);
		string state = LordTitlePayload.Instance.IsAvatorActivated(title.internalId) ? "lord_title_activated"
			: (LordTitlePayload.Instance.IsAvatorLocked(title.internalId) ? "lord_title_locked" : "lord_title_unlocked");
		titleState.text = Utils.XLAT(state);
		BuilderFactory.Instance.HandyBuild(avatorIcon, title.AvatorIconPath);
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

	public void OnDetailClick()
	{
		if (_titles.Count == 0)
			return;
		UIManager.inst.OpenPopup("LordTitle/LordTitleDetailPopup", new LordTitleDetailPopup.Parameter { lordTitleId = _titles[_index].internalId });
	}
}
