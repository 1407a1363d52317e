/*
 * Builds one titled group of emblem icons in a grid, tracks which icon is selected, and mirrors
 * that selection into a shared detail panel. FeedData clears the previous icons, copies the
 * parameter's list and clones the icon template once per entry, wiring each icon's click back to
 * OnSelectedHandler. The current field holds the one selected icon: picking a different icon
 * deselects the old one, shows the detail panel and raises OnItemSelected so an owner can clear
 * selections in other groups. ClearData unhooks and destroys the icons and resets current, so each
 * new feed starts with nothing selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonEmblemCategoryGroupRenderer : MonoBehaviour
{
	/// <summary>
	/// Raised after every selection handled here, including re-selecting the current icon and the
	/// default set by SetFirstAsDefault.
	/// </summary>
	public event Action<DragonEmblemHandbookComponent> OnItemSelected;
	
	public UILabel groupName;
	public UIGrid grid;
	public GameObject iconTemplete;
	public DragonEmblemHandbookDetailInfo detailedInfoRender;
	
	private List<DragonEmblemInfo> dataList;
	private List<DragonEmblemHandbookComponent> componentList = new List<DragonEmblemHandbookComponent>();
	
	private DragonEmblemHandbookComponent current;
	
	public void FeedData (Parameter param)
	{
		if(param != null)
		{
			ClearData ();
			ClearGrid ();
			// The list is copied, so later changes the caller makes to param.dataList don't reach
			// this group.
			dataList = new List<DragonEmblemInfo> (param.dataList);
			groupName.text = param.groupName;
			UpdateUI ();
		}else{
			D.error ("Parameter can not be null !");
		}
	}
	
	private void UpdateUI ()
	{
		for (int i = 0; i < dataList.Count; i++) {
			GameObject go = NGUITools.AddChild (grid.gameObject, iconTemplete.gameObject);
			DragonEmblemHandbookComponent component = go.GetComponent<DragonEmblemHandbookComponent> ();
			component.OnSelectedHandler += OnSelectedHandler;
			componentList.Add (component);
			NGUITools.SetActive (go, true);
			component.FeedData (dataList[i]);
		}
		grid.repositionNow = true;
		// After a fresh feed current is null because ClearData reset it, so the detail panel stays
		// hidden until something is selected.
		if (null == current) {
			detailedInfoRender.gameObject.SetActive (false);
		}
	}
	
	public void SetFirstAsDefault ()
	{
		if (componentList.Count > 0) {
			// Setting current before the call sends OnSelectedHandler into its same-ID branch,
			// which highlights the icon without deselecting anything.
			current = componentList [0];
			OnSelectedHandler (current);
		}
	}
	
	/// <summary>
	/// Returns a shallow copy, so callers can iterate it without altering this group's own list.
	/// </summary>
	public List<DragonEmblemHandbookComponent> GetCompnents()
	{
		List<DragonEmblemHandbookComponent> list = new List<DragonEmblemHandbookComponent> ();
		for (int i = 0; i < componentList.Count; i++)
			list.Add(componentList[i]);
		return list;
	}

	private void OnSelectedHandler(DragonEmblemHandbookComponent selected)
	{
		if (null == current) {
			current = selected;
			current.Select = true;
		} else if (current.emblemInfo.ID != selected.emblemInfo.ID) {
			current.Select = false;
			current = selected;
			current.Select = true;
		} else {
			current.Select = true;
		}
		detailedInfoRender.gameObject.SetActive (true);
		detailedInfoRender.Show (current);

		if (OnItemSelected != null) {
			OnItemSelected(current);
		}
	}

	public void ClearData ()
	{
		if (dataList != null) {
			dataList.Clear();
			dataList = null;
		}
		for (int i = 0; i < componentList.Count; i++) {
			componentList[i].gameObject.SetActive(false);
			// Unity destroys objects only at frame end, so detaching first removes the icon from
			// the grid's children at once.
			componentList[i].gameObject.transform.parent = null;
			componentList[i].OnSelectedHandler -= OnSelectedHandler;
			Destroy(componentList[i].gameObject);
		}
		componentList.Clear ();
		current = null;
	}

	private void ClearGrid ()
	{
		UIUtils.CleanGrid (grid);
	}
	
	public class Parameter {
		public string groupName;
		public List<DragonEmblemInfo> dataList;
	}
}
