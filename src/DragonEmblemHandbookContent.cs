/*
 * Builds the dragon emblem handbook. It reads every emblem from config, keeps those with a nonzero
 * handbookID and groups them by the sort category their handbook entry names, creating one
 * DragonEmblemCategoryGroupRenderer per category in a table. Categories are ordered by descending
 * priority and emblems within a group by ascending handbook priority. Show rebuilds everything and
 * Hide tears it down, and the first group's first icon becomes the default selection. Every group
 * reports selections to HandleOnItemSelected, which clears highlights in the other groups so one
 * icon stays selected across the handbook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using I2.Loc;

public class DragonEmblemHandbookContent : MonoBehaviour
{
	public UIScrollView scrollView;
	public UITable table;
	public GameObject groupTemplete;
	
	private List<DragonEmblemInfo> dataList;
	private List<DragonEmblemInfo> emblemHandbookDataList = new List<DragonEmblemInfo>();
	private List<DragonEmblemCategoryGroupRenderer> groupRenderList = new List<DragonEmblemCategoryGroupRenderer>();
	
	private void UpdateUI()
	{
		// The table and previous groups are cleared before rebuilding, so calling Show twice
		// doesn't duplicate groups.
		ClearTable ();
		ClearData ();
		dataList = ConfigManager.inst.DB_DragonEmblem.GetInfoList ();
		for (int i = 0; i < dataList.Count; i++) {
            // Emblems whose handbookID is 0 are left out of the handbook.
            if(dataList[i].handbookID != 0)
                emblemHandbookDataList.Add(dataList[i]);
		}
		
		List<EquipmentGemHandbookSortInfo> categories = ConfigManager.inst.DB_GemHandbookSort.GetDatas(GemConstant.SlotType.dragon_emblem);
		categories.Sort (CompareGroup);
		
		//set group
		for (int i = 0; i < categories.Count; i++) {
			GameObject go = NGUITools.AddChild (table.gameObject, groupTemplete.gameObject);
			DragonEmblemCategoryGroupRenderer render = go.GetComponent<DragonEmblemCategoryGroupRenderer> ();
			NGUITools.SetActive(go, true);
			render.OnItemSelected += HandleOnItemSelected;
			groupRenderList.Add (render);
			
			// This local list hides the dataList field. It holds only this category's emblems and
			// is handed to the group renderer, which keeps its own copy of it.
			List<DragonEmblemInfo> dataList = new List<DragonEmblemInfo> ();
			for (int j = 0; j < emblemHandbookDataList.Count; j++)
			{
				EquipmentGemHandbookInfo handbookInfo = ConfigManager.inst.DB_GemHandbook.Get(emblemHandbookDataList[j].handbookID);
				if(handbookInfo != null)
				{
					long sortId = 0;
                    // sortId starts at 0 and is filled from the handbook entry's sortId by
                    // DatabaseTools.UpdateData before it is matched against the category's
                    // internalId.
                    DatabaseTools.UpdateData(handbookInfo.sortId, ref sortId);
					// An emblem whose handbook entry is missing or matches no category appears in
					// no group.
					if(sortId == categories[i].internalId)
					{
						dataList.Add(emblemHandbookDataList[j]);
					}
				}
			}
			dataList.Sort (CompareEmblem);
			
			DragonEmblemCategoryGroupRenderer.Parameter param = new DragonEmblemCategoryGroupRenderer.Parameter ();
			param.groupName = categories[i].LocName;
			param.dataList = dataList;
			render.FeedData (param);
		}
		
		// Requires at least one category; the first group's first icon becomes the default
		// selection, which also shows the detail panel.
		groupRenderList [0].SetFirstAsDefault ();
		table.Reposition ();
		scrollView.ResetPosition ();
	}

	private void HandleOnItemSelected (DragonEmblemHandbookComponent obj)
	{
		// The reporting group has already deselected its own previous icon; this loop deselects by
		// ID across all groups, so an icon selected earlier in another group loses its highlight,
		// while icons sharing obj's emblem ID keep theirs.
		for (int i = 0; i < groupRenderList.Count; ++i) {
			List<DragonEmblemHandbookComponent> cs = groupRenderList[i].GetCompnents();
			for(int j = 0; j < cs.Count; j++) {
				if (obj.emblemInfo.ID != cs[j].emblemInfo.ID) {
					cs[j].Select = false;
				}
			}
		}
	}
	
	public void Show()
	{
		base.gameObject.SetActive (true);
		UpdateUI ();
	}
	
	public void Hide()
	{
		base.gameObject.SetActive (false);
		// Hiding destroys all groups, so the next Show rebuilds them and the selection returns to
		// the default.
		ClearData ();
	}
	
	private void ClearTable()
	{
		UIUtils.ClearTable (table);
	}
	
	private void ClearData()
	{
		if (dataList != null) {
			dataList.Clear();
			dataList = null;
		}
		if (emblemHandbookDataList != null) {
			emblemHandbookDataList.Clear();
		}
		for (int i = 0; i < groupRenderList.Count; i++) {
			groupRenderList [i].ClearData ();
			groupRenderList[i].OnItemSelected -= HandleOnItemSelected;
			groupRenderList[i].gameObject.SetActive(false);
			// Detaching before Destroy removes the group from the table's children at once, since
			// Unity destroys objects only at frame end.
			groupRenderList[i].gameObject.transform.parent = null;
			Destroy(groupRenderList[i].gameObject);
		}
		groupRenderList.Clear ();
	}
	
	//--------------------------------------------------------------------------
	// Sort
	//--------------------------------------------------------------------------
	int CompareGroup (EquipmentGemHandbookSortInfo a, EquipmentGemHandbookSortInfo b)
	{
		// Using b minus a puts higher priority first: with a at 2 and b at 5, Sign(5-2) is 1, so a
		// sorts after b.
		return Math.Sign(b.priority - a.priority);
	}
	
	int CompareEmblem (DragonEmblemInfo a, DragonEmblemInfo b)
	{
		EquipmentGemHandbookInfo ah = ConfigManager.inst.DB_GemHandbook.Get(a.handbookID);
		if(ah == null)
		{
			D.error("Can't get EquipmentGemHandbookInfo with id: " + a.handbookID);
		}
		EquipmentGemHandbookInfo bh = ConfigManager.inst.DB_GemHandbook.Get(b.handbookID);
		if(bh == null)
		{
			D.error("Can't get EquipmentGemHandbookInfo with id: " + b.handbookID);
		}
		// Opposite of CompareGroup, lower handbook priority comes first: priorities 1 and 3 give
		// Sign(1-3) = -1, so 1 sorts first.
		return Math.Sign(ah.priority - bh.priority);
	}
}
