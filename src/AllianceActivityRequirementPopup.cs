/*
 * Popup that lists the text lines telling how points are earned in an activity. OnOpen stores the
 * data and calls UpdatUI, which runs once per instance. UpdatUI needs the data to implement
 * IRankUIRewardData, clears the grid, adds one row per description and repositions the grid.
 */
using UnityEngine;
using UI;
using I2.Loc;

public class AllianceActivityRequirementPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public ActivityBaseData data; 
	}

	public UIGrid grid;
	public UILabel title;
	public UIScrollView scrollView;
	public GameObject normtalItem;
	public GameObject backItem;

	bool inited;
	ActivityBaseData data;

	public AllianceActivityRequirementPopup()
	{

	}

	public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);
		Parameter param = orgParam as Parameter;
		data = param.data;
		UpdatUI ();
	}

	public void OnCloaseHandler()
	{
		UIManager.inst.ClosePopup (ID);
	}
		

	public void UpdatUI()
	{
		if (inited)
			return;
		title.text = ScriptLocalization.Get ("event_how_to_get_points_button", true);
		var rewardData = data as IRankUIRewardData;
		ClearGrid();
		var descs = rewardData.GetRequirementDesc ();
		for (int i = 0; i < descs.Count; i++) 
		{
			var desc = descs [i];
			var item = GetItem (i);
			item.SetData (desc);
		}
		grid.Reposition();

		// The scroll view is reset after a short delay so that it runs once the grid's new layout
		// has taken effect.
		Utils.ExecuteInSecs (0.01f, () => {
			scrollView.ResetPosition();
		});

		inited = true;
	}

	/// <summary>
	/// Rows alternate starting with backItem: index 0 gives temp 1 (odd), so backItem, and index 1
	/// gives temp 2, so normtalItem.
	/// </summary>
	AllianceRequirementItem GetItem(int index)
	{
		var temp = index + 1;
		GameObject item = null;
		item = (temp % 2 == 0)? normtalItem : backItem;
		var obj = NGUITools.AddChild(grid.gameObject, item);
		obj.SetActive(true);
		var component = obj.GetComponent<AllianceRequirementItem>();
		return component;
	}

	void ClearGrid()
	{
		UIUtils.CleanGrid(grid);
	}
}
