/*
 * Lists every achievement as one row, sorted by the priority that each achievement's current state
 * gives. OnOpen builds the rows from the achievement data store and subscribes to its create,
 * change and remove events so rows refresh live. OnClose clears every row and unsubscribes. Rows
 * are looked up by achievement id, and group2itemId maps each group to the id of the row showing
 * it, so a new or changed achievement in that group redraws the same row. Each row calls
 * ReSortItems after a successful claim.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class AchievementDlg : UI.Dialog 
{
	public UILabel title;//标题,没有用
	public UIGrid container;
	public UIScrollView scrollView;
	public AchievementItemRenderer itemPrefab;
	private Dictionary<long, AchievementItemRenderer> items=new Dictionary<long, AchievementItemRenderer>();
	private Dictionary<long,long> group2itemId=new Dictionary<long, long>();
	public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);
		// With custom sorting, Reposition orders the grid's children using compare.
		container.sorting = UIGrid.Sorting.Custom;
		container.onCustomSort += compare;
		UpdateUI ();
		AddEventHandler ();

		if(GooglePlayGameManager.FunctionEnabled)
		{
			GooglePlayGameManager.Instance.ReportAllAchievement();
		}
	}

	int compare (Transform a, Transform b)
	{
		AchievementItemRenderer arendererA = a.gameObject.GetComponent<AchievementItemRenderer>();
		AchievementItemRenderer arendererB = b.gameObject.GetComponent<AchievementItemRenderer>();

		DB.AchievementData datA = DB.DBManager.inst.DB_Achievements.Get(arendererA.AchievementId);
		DB.AchievementData datB = DB.DBManager.inst.DB_Achievements.Get(arendererB.AchievementId);

		// Sign reduces the priority difference to -1, 0 or 1, so even a large difference casts to
		// int correctly.
		return System.Math.Sign (datA.GetAchievementPriority(datA.State) - datB.GetAchievementPriority(datB.State));
	}

	void ReSortItems ()
	{
		container.Reposition ();
		scrollView.ResetPosition ();
	}
		
	private void UpdateUI()
	{
		var list = DB.DBManager.inst.DB_Achievements.GetTotalDatas ();
		items.Clear ();
		for(int i = 0; i < list.Count; i++)
		{
			GameObject go = NGUITools.AddChild (container.gameObject, itemPrefab.gameObject);
			NGUITools.SetActive (go, true);
			var item = go.GetComponent<AchievementItemRenderer> ();
			item.SetData(list[i].AchievementId);
			item.OnResortHandler = ReSortItems;
			items.Add(list[i].AchievementId,item);
			// Add throws if two listed achievements share a group; group2itemId is cleared only in
			// OnClose.
			group2itemId.Add(item.GroupId,list[i].AchievementId);
		}
		container.Reposition ();
		scrollView.ResetPosition ();
	}

	private void AddEventHandler()
	{
		DB.DBManager.inst.DB_Achievements.onDataRemove += OnRemoveHandler;
		DB.DBManager.inst.DB_Achievements.onDataCreated += OnAddHandler;
		// Changes use the same handler as creations: both redraw the row that belongs to the
		// achievement's group.
		DB.DBManager.inst.DB_Achievements.onDataChanged += OnAddHandler;
	}

	private void RemoveEventHandler()
	{
		DB.DBManager.inst.DB_Achievements.onDataRemove -= OnRemoveHandler;
		DB.DBManager.inst.DB_Achievements.onDataCreated -= OnAddHandler;
		DB.DBManager.inst.DB_Achievements.onDataChanged -= OnAddHandler;
	}

	private void OnRemoveHandler(long id)
	{
		if (items.ContainsKey (id)) {
			var item = items [id];
			// The row is kept; Clear only stops its per-second updates.
			item.Clear ();
		}
	}

	private void OnAddHandler(long id)
	{	
		DB.AchievementData data = DB.DBManager.inst.DB_Achievements.Get(id);
		// Achievements whose group has no row are ignored.
		if(group2itemId.ContainsKey(data.GroupId)){
			long itemid= group2itemId [data.GroupId];
			AchievementItemRenderer item=items [itemid];
			item.SetData (id);
		}
	}

	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
		foreach(var item in items.Values){
			item.Clear ();
		}
		group2itemId.Clear ();
		items.Clear ();
		RemoveEventHandler ();
	}
}
