/*
 * Shows the troops of one march grouped by troop type, with a total count and, when asked for and
 * the player has one, the player's dragon. OnOpen turns the parameter's troops table, which maps
 * unit keys to counts, into lists of Unit keyed by TroopType. UpdateUI then fills the labels and
 * adds one MerlinMarchTroopContainer row for each type present. The grouped lists and rows live
 * until OnClose, where Clear empties them. The mine dialog opens this popup as an embedded panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using I2.Loc;
using Hashtable = System.Collections.Hashtable;

public class MerlinMarchDetailPopup : UI.Popup {
	public class Parameter : UI.Popup.PopupParameter {
		/// <summary>
		/// Only requests the dragon; it is shown only if the player also has an entry in the dragon
		/// table.
		/// </summary>
		public bool withDragon;
		public Hashtable troops;
	}
	
	public DragonUIInfo dragon;

	public UILabel title;
	public UILabel troopsCount;

	public MerlinMarchTroopContainer troopPrefab;
	public UIScrollView scrollView;
	public UITable table;

	private DB.DragonData dragonData;
	private Dictionary<TroopType, List<Unit>> unitDic;

	private List<MerlinMarchTroopContainer> items = new List<MerlinMarchTroopContainer>();

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);

		MerlinMarchDetailPopup.Parameter data = orgParam as MerlinMarchDetailPopup.Parameter;

		dragonData = null;
		if (data.withDragon && DB.DBManager.inst.DB_Dragon.Datas.ContainsKey(PlayerData.inst.uid))
		{
			dragonData = DB.DBManager.inst.DB_Dragon.Datas.ContainsKey(PlayerData.inst.uid) ? DB.DBManager.inst.DB_Dragon.Datas[PlayerData.inst.uid] : null;
		}


		unitDic = new Dictionary<TroopType, List<Unit>>();
		
		// Each entry maps a unit key to its count. The count goes through Convert.ToInt32, so a
		// value may be any numeric type or numeric string that Convert.ToInt32 accepts.
		IDictionaryEnumerator ide = data.troops.GetEnumerator();
		while(ide.MoveNext())
		{
			string unitKey = ide.Key as string;
			int count = Convert.ToInt32(data.troops[unitKey]);
			
			Unit unit = new Unit(unitKey, count);

			// Units are bucketed by the type their definition reports; a second unit of the same
			// type joins the existing list.
			TroopType troopType = unit.Definition.GetUnitType();

			if (unitDic.ContainsKey(troopType))
			{
				unitDic[troopType].Add(unit);
			}
			else
			{
				List<Unit> list = new List<Unit>();
				list.Add(unit);
				unitDic[troopType] = list;
			}
		}

		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		Clear();
	}

	/// <summary>
	/// Runs on close so the next OnOpen starts with empty lists and no leftover rows; each row's
	/// Clear disposes its icon group.
	/// </summary>
	private void Clear()
	{
		var em = unitDic.GetEnumerator();

		while (em.MoveNext())
		{
			em.Current.Value.Clear();
		}

		unitDic.Clear();

		int count = items.Count;
		for (int i = 0; i < count; i++)
		{
			items[i].Clear();
		}

		items.Clear();
		this.dragon.Clear();
	}

	private void UpdateUI()
	{
		title.text = ScriptLocalization.Get("march_info_title", true);

		int totalCount = GetTroopTotalCount();

		troopsCount.text = totalCount.ToString();

		bool hasDragon = dragonData != null;

		NGUITools.SetActive(dragon.gameObject, hasDragon);

		if (hasDragon)
		{
			string dragonType = "gather";
			dragon.SetDragon(dragonData.Uid, dragonType, (int)dragonData.tendency, dragonData.Level, 0);
		}

		// Rows are added in a fixed order: infantry, cavalry, ranged, artyfar. A type with no
		// units gets no row, so a march of only cavalry shows a single row.
		Action<TroopType> setData = (TroopType type) =>
		{
			if (unitDic.ContainsKey(type))
			{
				MerlinMarchTroopContainer value = GetItem();

				List<Unit> list = unitDic[type];
				
				value.SetData(type, list);
			}
		};

		setData(TroopType.class_infantry);
		setData(TroopType.class_cavalry);
		setData(TroopType.class_ranged);
		setData(TroopType.class_artyfar);

		// The table is flagged for layout now. After 0.05 seconds the scroll view is reset to its
		// start and the table is repositioned again, once the newly added rows are in place.
		this.table.repositionNow = true;

		Utils.ExecuteInSecs(0.05f, delegate 
		{
			scrollView.ResetPosition();
			this.table.Reposition();
		});
	}

	/// <summary>
	/// Instantiates the row prefab as a child of the table, activates it and records it in items so
	/// Clear can reach it later.
	/// </summary>
	public MerlinMarchTroopContainer GetItem()
	{
		GameObject go = NGUITools.AddChild(this.table.gameObject, this.troopPrefab.gameObject);
		MerlinMarchTroopContainer value = go.GetComponent<MerlinMarchTroopContainer>();
		NGUITools.SetActive(go, true);

		items.Add(value);
		return value;
	}

	public void OnCloseHandler()
	{
		UIManager.inst.ClosePopup(ID, null);
	}

	/// <summary>
	/// Adds every unit's Count across all types; for example, infantry 100 and 50 plus cavalry 20
	/// gives 170.
	/// </summary>
	private int GetTroopTotalCount()
	{
		int count = 0;
		var em = unitDic.GetEnumerator();

		while (em.MoveNext())
		{
			List<Unit> unitList = em.Current.Value;
			int c = unitList.Count;
			for (int i = 0; i < c; i++)
			{
				count += unitList[i].Count;
			}
		}

		return count;
	}
}
