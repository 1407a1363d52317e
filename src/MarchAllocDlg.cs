using System.Collections;
using System.Collections.Generic;
using DB;
using UI;

/// <summary>
/// The dialog where the player picks the troops of a march before sending it. The callers open it
/// by name with a Parameter saying where the march goes and what it does there. It lists a row a
/// troop kind the city holds, the dragon (DragonSlider) and the hero; March sends them with the
/// target and the march type, and once the server agrees (its reply's data brings the march row
/// to DB_March and the city's troops left) the dialogs close onto the map. A march that adds troops
/// to a wonder or an alliance building shows the troops there against the room left (AddTroopPopup).
/// "PVP:startMarch" is our own reading: ServerConst names startMarch for the PVE marches only, and
/// the world map's march calls go to the PVP class (MarchSystem).
/// </summary>
public class MarchAllocDlg : Dialog
{
	/// <summary>
	/// What the march does at its target.
	/// </summary>
	public enum MarchType
	{
		cityAttack,
		encampAttack,
		digAttack,
		gatherAttack,
		monsterAttack,
		miniWonderAttack,
		wonderAttack,
		worldBossAttack,
		fortressAttack,
		templeAttack,
		gather,
		dig,
		encamp,
		reinforce,
		startRally,
		startRabRally,
		wonderOccupy,
		wonderReinforce,
		wonderAddTroop,
		wonderTowerAddTroop,
		fortressReinforce,
		templeReinforce,
		allianceCityBuild,
		allianceStrongholdBuild,
		allianceStrongholdReinforce,
		allianceFortressAddTroop,
		allianceTempleAddTroop,
		allianceHospitalAddTroop,
		alliancePortalAddTroop,
		allianceWareHouseAddTroop,
		allianceSuperMineAddTroop,
		allianceValhallaAddTroop
	}

	public class Parameter : DialogParameter
	{
		public Coordinate location;
		public MarchType marchType;
		/// <summary>
		/// The energy the march costs; 0 for none.
		/// </summary>
		public int energyCost;
		/// <summary>
		/// The troops the target can still take; -1 for no limit.
		/// </summary>
		public long desTroopCount = -1;
		/// <summary>
		/// The rally the march joins, for a rally reinforcement.
		/// </summary>
		public long rallyId;
		/// <summary>
		/// The player and the city the march reinforces.
		/// </summary>
		public long targetUid;
		public long targetCityId;
		/// <summary>
		/// A march of the alliance war (cross-kingdom) instead of the home kingdom.
		/// </summary>
		public bool isAcMarch;
	}

	public UILabel labelTarget;
	/// <summary>
	/// The troops picked, against the room the target has left when it has a limit.
	/// </summary>
	public UILabel labelTroopCount;
	public UILabel labelEnergy;
	public UIGrid troopGrid;
	public MarchAllocTroopItem troopTemplate;
	public DragonSlider dragonSlider;
	public UIToggle heroToggle;
	public UIButton BT_March;
	public AddTroopPopup addTroopPopup;

	private Parameter _param;
	private readonly List<MarchAllocTroopItem> _items = new List<MarchAllocTroopItem>();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		if (orgParam is Parameter)
			_param = (Parameter)orgParam;
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearTroops();
	}

	private void UpdateUI()
	{
		ClearTroops();
		labelTarget.text = string.Format("K:{0} X:{1} Y:{2}", _param.location.K, _param.location.X, _param.location.Y);
		NGUITools.SetActive(labelEnergy.gameObject, _param.energyCost > 0);
		labelEnergy.text = _param.energyCost.ToString();
		Dictionary<string, long> troops = PlayerData.inst.playerCityData.troops;
		List<Unit_StatisticsInfo> units = new List<Unit_StatisticsInfo>();
		foreach (KeyValuePair<string, long> troop in troops)
		{
			Unit_StatisticsInfo unit = ConfigManager.inst.DB_Unit_Statistics.GetData(troop.Key);
			if (unit != null && troop.Value > 0)
				units.Add(unit);
		}
		units.Sort((a, b) => a.Priority.CompareTo(b.Priority));
		for (int i = 0; i < units.Count; i++)
		{
			MarchAllocTroopItem item = NGUITools.AddChild(troopGrid.gameObject, troopTemplate.gameObject).GetComponent<MarchAllocTroopItem>();
			item.gameObject.SetActive(true);
			item.SetTroop(units[i], troops[units[i].ID]);
			item.picker.onValueChanged += count => OnTroopCountChanged(item);
			_items.Add(item);
		}
		troopGrid.Reposition();
		bool gathers = _param.marchType == MarchType.gather || _param.marchType == MarchType.dig;
		dragonSlider.Refresh(gathers ? "gather" : "attack");
		dragonSlider.isSelected = false;
		NGUITools.SetActive(heroToggle.gameObject, PlayerData.inst.heroData != null);
		heroToggle.value = PlayerData.inst.heroData != null;
		UpdateTroopCount();
		TileData target = AddsTroops ? PVPMapData.MapData.GetReferenceAt(_param.location) : null;
		if (target != null)
			addTroopPopup.ShowPopup(target, AvailableCount, _param.isAcMarch);
		else
			addTroopPopup.Hide();
	}

	private bool AddsTroops
	{
		get
		{
			switch (_param.marchType)
			{
				case MarchType.wonderAddTroop:
				case MarchType.wonderTowerAddTroop:
				case MarchType.allianceFortressAddTroop:
				case MarchType.allianceTempleAddTroop:
				case MarchType.allianceHospitalAddTroop:
				case MarchType.alliancePortalAddTroop:
				case MarchType.allianceWareHouseAddTroop:
				case MarchType.allianceSuperMineAddTroop:
				case MarchType.allianceValhallaAddTroop:
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// All the troops the city holds that the dialog lists.
	/// </summary>
	private long AvailableCount
	{
		get
		{
			long count = 0;
			for (int i = 0; i < _items.Count; i++)
				count += _items[i].Available;
			return count;
		}
	}

	private void ClearTroops()
	{
		for (int i = 0; i < _items.Count; i++)
			UnityEngine.Object.Destroy(_items[i].gameObject);
		_items.Clear();
	}

	private long PickedCount
	{
		get
		{
			long count = 0;
			for (int i = 0; i < _items.Count; i++)
				count += _items[i].Count;
			return count;
		}
	}

	/// <summary>
	/// A pick beyond the room the target has left is cut back to it.
	/// </summary>
	private void OnTroopCountChanged(MarchAllocTroopItem item)
	{
		long over = PickedCount - _param.desTroopCount;
		if (_param.desTroopCount >= 0 && over > 0)
			item.SetCount(item.Count - over);
		UpdateTroopCount();
	}

	private void UpdateTroopCount()
	{
		long picked = PickedCount;
		labelTroopCount.text = _param.desTroopCount >= 0 ? Utils.FormatThousands(picked.ToString()) + "/" + Utils.FormatThousands(_param.desTroopCount.ToString()) : Utils.FormatThousands(picked.ToString());
		BT_March.isEnabled = picked > 0;
	}

	/// <summary>
	/// Picks as many troops as the target takes, the first kinds of the list first.
	/// </summary>
	public void OnMaxPressed()
	{
		long room = _param.desTroopCount >= 0 ? _param.desTroopCount : long.MaxValue;
		for (int i = 0; i < _items.Count; i++)
		{
			long count = System.Math.Min(_items[i].Available, room);
			_items[i].SetCount(count);
			room -= count;
		}
		UpdateTroopCount();
	}

	public void OnMarchPressed()
	{
		Hashtable troops = new Hashtable();
		for (int i = 0; i < _items.Count; i++)
		{
			if (_items[i].Count > 0)
				troops[_items[i].Unit.ID] = _items[i].Count;
		}
		if (troops.Count == 0)
			return;
		if (DBManager.inst.DB_March.GetUsedMarchSlotCount(_param.isAcMarch) >= PlayerData.inst.playerCityData.marchSlot)
		{
			GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
			return;
		}
		Hashtable postData = Utils.Hash(
			"uid", PlayerData.inst.uid,
			"k", _param.location.K,
			"x", _param.location.X,
			"y", _param.location.Y,
			"march_type", _param.marchType.ToString(),
			"troops", troops,
			"with_hero", heroToggle.value ? 1 : 0,
			"with_dragon", dragonSlider.isSelected ? 1 : 0,
			"rally_id", _param.rallyId,
			"target_uid", _param.targetUid,
			"target_city_id", _param.targetCityId,
			"is_ac_march", _param.isAcMarch ? 1 : 0,
			"energy_cost", _param.energyCost);
		RequestManager.inst.SendRequest("PVP:startMarch", postData, (ret, data) =>
		{
			if (ret)
				UIManager.inst.CloseDlg();
		}, true);
	}
}
