/*
 * Lists alliances ranked by ore and, for the selected one, the ore state of each of its alliance
 * buildings. OnShow gathers building configs and asks the server for the score ranking; the reply
 * fills and sorts the alliance list, then selects the requested alliance or the first one.
 * Selecting an alliance requests its ore info and wraps the reply with local fortress and temple
 * data in an AllianceWarOreModel. The building rows are then rebuilt, and later fortress or temple
 * changes rebuild them again. Clicking a building coordinate either jumps to the tile on the
 * current world or, while the war is open, offers a teleport.
 */
using DB;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class AllianceWarOreDistributionPopup : Popup
{
	[Serializable]
	private class Panel
	{
		public UILabel LabelOreAmount;
		public UILabel LabelScore;

		public AllianceWarOreAllianceItem AllianceItemTemplate;
		public UIScrollView ScrollViewAlliance;
		public UIGrid GridAlliance;

		public AllianceWarOreBuildingItem BuildingItemTemplate;
		public UIScrollView ScrollViewBuilding;
		public UIGrid GridBuilding;
		/// <summary>
		/// Scale applied to each building row before the grid lays it out.
		/// </summary>
		public float BuildingItemScaleFactor = 0.6f;
	}

	public class Parameter : Popup.PopupParameter
	{
		public long SelectAllianceID;
	}

	private GameObjectPool poolAllianceItem = new GameObjectPool();
	private GameObjectPool poolBuildingItem = new GameObjectPool();

	private List<AllianceWarOreAllianceItem> allianceItemList = new List<AllianceWarOreAllianceItem>();
	private List<AllianceWarOreBuildingItem> buildingItemList = new List<AllianceWarOreBuildingItem>();

	/// <summary>
	/// Rank entry of the selected alliance; SelectAlliance sets it, and UpdateBuilding and the
	/// teleport confirmation read it.
	/// </summary>
	private AllianceWarRankItemData currentAllianceData;

	private List<AllianceWarRankItemData> allianceDataList = new List<AllianceWarRankItemData>();
	/// <summary>
	/// Null until the first ore info reply arrives, which is why the data-change handlers check it.
	/// </summary>
	private AllianceWarOreModel oreDistData;

	/// <summary>
	/// Config categories whose buildings are listed, in this order; the building rows follow the
	/// same order.
	/// </summary>
	private List<int> BUILDING_CATEGORIES = new List<int>() { 0, 9, 1 };
	private List<AllianceBuildingStaticInfo> buildingInfoList = new List<AllianceBuildingStaticInfo>();

	[SerializeField] private Panel panel;

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;
		// The building config list is rebuilt on each open.
		buildingInfoList.Clear();
		foreach (int cat in BUILDING_CATEGORIES)
		{
			List<AllianceBuildingStaticInfo> infoList = ConfigManager.inst.DB_AllianceBuildings.GetTotalBuildings(cat);
			buildingInfoList.AddRange(infoList);
		}
		poolAllianceItem.Initialize(panel.AllianceItemTemplate.gameObject, panel.GridAlliance.gameObject);
		poolBuildingItem.Initialize(panel.BuildingItemTemplate.gameObject, panel.GridBuilding.gameObject);

		// Unsubscribed in OnHide; while the popup is shown, these handlers rebuild the building
		// rows.
		DBManager.inst.DB_AllianceFortress.onDataChanged += OnFortressDataChanged;
		DBManager.inst.DB_AllianceTemple.onDataChanged += OnTempleDataChanged;

		RequestManager.inst.SendRequest("AC:getScoreRank", new Hashtable(), (result, orgData) =>
		{
			// Unity's overloaded null check: true when the popup object was destroyed before the
			// reply arrived.
			if (this == null)
			{
				return;
			}
			if (!result)
			{
				return;
			}
			allianceDataList.Clear();
			Hashtable data = orgData as Hashtable;
			ArrayList rankItemList = new ArrayList();
			DatabaseTools.UpdateData(data, "rank", ref rankItemList);
			int selectIndex = 0;
			for (int i = 0; i < rankItemList.Count; i++)
			{
				Hashtable rankItemData = rankItemList[i] as Hashtable;
				AllianceWarRankItemData rankItem = new AllianceWarRankItemData();
				rankItem.Decode(rankItemData);
				allianceDataList.Add(rankItem);
			}

			if (allianceDataList.Count <= 0)
			{
				return;
			}

			// Sorted by ore, largest first.
			allianceDataList.Sort((rankA, rankB) =>
			{
				return (int)(rankB.Ore - rankA.Ore);
			});

			// If the requested alliance appears, its index is chosen; otherwise the first row, the
			// one with the most ore, is selected.
			for (int i = 0; i < allianceDataList.Count; i++)
			{
				AllianceWarRankItemData itemData = allianceDataList[i];
				if (param != null)
				{
					if (itemData.AllianceId == param.SelectAllianceID)
					{
						selectIndex = i;
					}
				}
			}

			UpdateAlliance();
			SelectAlliance(selectIndex);

		}, true);
	}

	public override void OnHide(UIControler.UIParameter orgParam = null)
	{
		base.OnHide(orgParam);
		DBManager.inst.DB_AllianceFortress.onDataChanged -= OnFortressDataChanged;
		DBManager.inst.DB_AllianceTemple.onDataChanged -= OnTempleDataChanged;
		// Each alliance row's Dispose also resets the shared selection highlight.
		foreach (var item in allianceItemList)
		{
			UIEventListener.Get(item.gameObject).onClick = null;
			item.Dispose();
		}
		foreach (var item in buildingItemList)
		{
			UIEventListener.Get(item.gameObject).onClick = null;
			item.Dispose();
		}
		poolAllianceItem.Clear();
		poolBuildingItem.Clear();
	}
	public void OnCloseBtnClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void OnCoordClick(Coordinate coord)
	{
		// When the target is on the player city's current world, the popup closes and the view
		// jumps straight to the tile.
		if (coord.K == PlayerData.inst.playerCityData.current_world_id)
		{
			UIManager.inst.ClosePopup(ID);

			LPTile tileData = new LPTile();
			tileData.k = coord.K;
			tileData.x = coord.X;
			tileData.y = coord.Y;
			LinkerHub.Instance.LHGotoTile(tileData);
		}
		else
		{
			var state = ActivityManager.Intance.allianceWar.GetAllianceWarState();
			if(state != AllianceWarActivityData.AllianceWarState.Opened)
			{
				UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_not_open"), null);
			}
			else
			{
				MessageBoxWith2Buttons.Parameter parameter = new MessageBoxWith2Buttons.Parameter();
				parameter.title = ScriptLocalization.Get("id_uppercase_warning", true);
				parameter.content = ScriptLocalization.Get("alliance_war_cannot_teleport_description", true);
				parameter.yes = ScriptLocalization.Get("id_uppercase_teleport", true);
				parameter.no = ScriptLocalization.Get("id_uppercase_no", true);
				parameter.yesCallback = () =>
				{
					// 关闭分布界面
					UIManager.inst.ClosePopup(ID);
					// When coord.K differs from the user's world_id, the invade position is
					// requested first and the jump follows in its callback, whatever the result;
					// otherwise GotoBack is called.
					if (coord.K != PlayerData.inst.userData.world_id)
					{
						AllianceWarPayload.Instance.GetInvadePosition(PlayerData.inst.userData.uid, currentAllianceData.AllianceId, (success, invadePos) =>
						{
							AllianceWarPayload.Instance.GotoTarget(coord);
						});
					}
					else
					{
						AllianceWarPayload.Instance.GotoBack();
					}
				};
				parameter.noCallback = () =>
				{
				};
				parameter.style = MessageBoxWith2Buttons.Style.BlueGreen;

				UIManager.inst.OpenPopup("MessageBoxWith2Buttons", parameter);
			}
		}
	}

	private void OnFortressDataChanged(AllianceFortressData data)
	{
		if (oreDistData == null)
			return;
		// A change for any alliance in the ranked list triggers a rebuild, not only one for the
		// selected alliance.
		if (!CheckAlliance(data.allianceId))
			return;
		UpdateBuilding();
	}
	private void OnTempleDataChanged(AllianceTempleData data)
	{
		if (oreDistData == null)
			return;
		if (!CheckAlliance(data.allianceId))
			return;
		UpdateBuilding();
	}

	private void UpdateAlliance()
	{
		// Returns the previous rows to the pool so the list can be rebuilt from allianceDataList.
		foreach (AllianceWarOreAllianceItem item in allianceItemList)
		{
			poolAllianceItem.Release(item.gameObject);
		}
		allianceItemList.Clear();
		for (int i = 0; i < allianceDataList.Count; i++)
		{
			var data = allianceDataList[i];
			AllianceWarOreAllianceItem item = poolAllianceItem.AddChild(panel.GridAlliance.gameObject).GetComponent<AllianceWarOreAllianceItem>();
			item.gameObject.SetActive(true);
			allianceItemList.Add(item);
			item.SetData(data);
			// A row's position in allianceItemList matches its index in allianceDataList, so
			// IndexOf yields the index that SelectAlliance expects.
			UIEventListener.Get(item.gameObject).onClick = (go) =>
			{
				AllianceWarOreAllianceItem curItem = go.GetComponent<AllianceWarOreAllianceItem>();
				int index = allianceItemList.IndexOf(curItem);
				SelectAlliance(index);
			};
		}
		// Hides the template object that the pool copies rows from.
		panel.AllianceItemTemplate.gameObject.SetActive(false);
		panel.GridAlliance.Reposition();
	}
	private void UpdateBuilding()
	{
		foreach (AllianceWarOreBuildingItem item in buildingItemList)
		{
			poolBuildingItem.Release(item.gameObject);
		}
		buildingItemList.Clear();

		for (int i = 0; i < buildingInfoList.Count; i++)
		{
			AllianceWarOreBuildingItem item = poolBuildingItem.AddChild(panel.GridBuilding.gameObject).GetComponent<AllianceWarOreBuildingItem>();
			item.transform.localScale = Vector3.one * panel.BuildingItemScaleFactor;
			item.transform.localPosition = Vector3.zero;
			item.gameObject.SetActive(true);
			buildingItemList.Add(item);
			var info = buildingInfoList[i];
			// Null when the alliance has no building for this config entry; the row then shows as
			// not built and greyed.
			object data = oreDistData.GetDataByConfigID(info.internalId);
			item.SetData(info, data, OnCoordClick);
		}
		panel.BuildingItemTemplate.gameObject.SetActive(false);
		panel.GridBuilding.Reposition();

		panel.LabelOreAmount.text = Utils.XLAT("alliance_war_mines_status", "0", currentAllianceData.Ore.ToString());

		var oreToScore = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_score_per_ore", 0d);
		var freq = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_warfare_score_settlement_frequency", 0L);
		var state = ActivityManager.Intance.allianceWar.GetAllianceWarState();
		var str = string.Empty;
		if (state != AllianceWarActivityData.AllianceWarState.Preparing)
		{
			// Example: score 1200, 0.5 points per ore, current ore 300 and frequency 60 give
			// 600(+150/60 followed by the localized id_sec text).
			str = string.Format("{0}(+{1}/{2}{3})", (long)(oreDistData.Score * oreToScore), (long)(currentAllianceData.Ore * oreToScore), freq, Utils.XLAT("id_sec"));
		}
		else
		{
			// During preparation the score is shown as 0.
			str = "0";
		}
		panel.LabelScore.text = Utils.XLAT("alliance_warfare_score_status", "0", str);
	}
	private void SelectAlliance(int index)
	{
		// Expects a valid index into allianceItemList; callers pass 0 or an index taken from a
		// list in the same order.
		var item = allianceItemList[index];
		item.Select();
		currentAllianceData = item.Data;

		// The building rows change only when the reply for this alliance arrives and keep their
		// old content until then.
		var reqBody = Utils.Hash("alliance_id", currentAllianceData.AllianceId);
		RequestManager.inst.SendRequest("AC:loadGroupOreInfo", reqBody, (result1, orgData1) =>
		{
			if (this == null)
			{
				return;
			}
			if (!result1)
			{
				return;
			}
			// A fresh model is built for each reply, since Init appends to its building list.
			oreDistData = new AllianceWarOreModel();
			oreDistData.Init(currentAllianceData.AllianceId, orgData1 as Hashtable);

			UpdateBuilding();
		}, true);
	}
	/// <summary>
	/// True when the id belongs to any ranked alliance.
	/// </summary>
	private bool CheckAlliance(long allianceID)
	{
		for (int i = 0; i < allianceDataList.Count; i++)
		{
			if (allianceID == allianceDataList[i].AllianceId)
				return true;
		}
		return false;
	}
}
