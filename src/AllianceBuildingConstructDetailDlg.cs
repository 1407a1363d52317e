/*
 * Shows the details of one alliance building at a map coordinate and lets a member take it back.
 * OnOpen stores the coordinate, tile type and tile data, focuses the map camera on the tile, fills
 * the labels, info panel and slot container, then subscribes to the building-type database events
 * and a once-per-second tick. An update event for the same location refreshes the whole UI, and a
 * removal event closes the dialog. OnClose clears the child widgets and unsubscribes. Demolishing
 * goes through one or two confirmation boxes before ConfirmDemolish sends the request and closes
 * the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UI;
using DB;
using I2.Loc;

public class AllianceBuildingConstructDetailDlg : Dialog
{
	public AllianceBuildingConstructInfo info;
	public AllianceBuildingConstructSlotContainer container;

	public UILabel title;
	public UILabel hint;
	public UIWidget m_FocusTarget;

	public UIButton demolishBtn;
	public UIButton demolishBtn1;

	private Coordinate allianceBuildingCoor;
	private TileType tileType;
	private TileData tileData;

	/// <summary>
	/// Set by Unity's OnDestroy so UpdateUI stops early once the object is gone, in case a database
	/// event still reaches it.
	/// </summary>
	private bool isDestroy;

	/// <summary>
	/// Open arguments. If OnOpen receives a parameter of another type, the fields keep whatever
	/// values they held before.
	/// </summary>
	public class Parameter: Dialog.DialogParameter
	{
		public Coordinate cor;
		public TileType type;
		public TileData tileData;
	}

	/// <summary>
	/// Parameters must be stored first, because focusing, UpdateUI and AddEventHandler all read the
	/// coordinate or tileType. Subscribing last means the first refresh is not run twice.
	/// </summary>
	override public void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);

		Parameter p = orgParam as Parameter;
		if (p != null)
		{
			allianceBuildingCoor = p.cor;
			tileType = p.type;
			tileData = p.tileData;
		}

		// Converts the building's kingdom and x/y coordinate to a world position, so the map can
		// centre it in the area marked by m_FocusTarget.
		Vector3 targetWorldPos = PVPMapData.MapData.ConvertTileKXYToWorldPosition(allianceBuildingCoor);
		PVPSystem.Instance.Map.FocusTile(targetWorldPos, m_FocusTarget);
		UIManager.inst.CloseKingdomTouchCircle();

		UpdateUI();
		AddEventHandler ();
	}

	void OnDestroy()
	{
		isDestroy = true;
	}

	public void OnCloseHandler()
	{
		UIManager.inst.CloseDlg();
	}

	override public void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
		Clear();
		RemoveEventHandler ();
	}

	void Clear()
	{
		info.Clear ();
		container.Clear ();
	}

	void UpdateUI()
	{
		if (isDestroy)
		{
			return;
		}

		UpdateInfoData ();
		UpdateItemsData ();
		title.text = GetTitle ();
		hint.text = GetHintByTileType (tileType);

		UpdateDemolishBtnState ();
	}

	/// <summary>
	/// Feeds the slot container with the building's marches and whether they belong to the player's
	/// alliance. isSelf becomes false if the first march is owned by another alliance, or if the
	/// building's alliance differs. For example, the player is in alliance 5, the warehouse is
	/// owned by 5 and the first march by 7, so isSelf is false. The method returns without touching
	/// the container when the first march is not in the march database, or when a temple is neither
	/// owned nor held by the player's alliance.
	/// </summary>
	void UpdateItemsData()
	{
		List<long> marchIDList = AllianceBuildUtils.GetAllianceBuildingMarchData (tileType, allianceBuildingCoor);
		bool isSelf = true;
		if (marchIDList.Count != 0)
		{
			MarchData march = DBManager.inst.DB_March.Get (marchIDList[0]);
			if (march == null)
			{
				return;
			}
			if (march.ownerAllianceId != PlayerData.inst.allianceId)
			{
				isSelf = false;
			}
		}

		TileData tile = PVPMapData.MapData.GetReferenceAt(allianceBuildingCoor);
		// Tile types not listed below leave this at 0, so isSelf stays true only if the player's
		// allianceId is also 0.
		long allianceId = 0;

		if(tile.TileType == TileType.AllianceWarehouse)
		{
			allianceId = tile.WareHouseData.AllianceId;
		}
		else if(tile.TileType == TileType.AllianceSuperMine)
		{
			allianceId = tile.SuperMineData.AllianceId;
		}
		else if(tile.TileType == TileType.AllianceHospital)
		{
			allianceId = tile.HospitalData.AllianceID;
		}
		else if(tile.TileType == TileType.AllianceValhalla)
		{
			allianceId = tile.ValhallaData.AllianceID;
		}
		else if(tile.TileType == TileType.AllianceTemple)
		{
			allianceId = tile.TempleData.allianceId;
			if(tile.TempleData.OwnerAllianceID != PlayerData.inst.allianceId && tile.TempleData.allianceId != PlayerData.inst.allianceId)
			{
				return;
			}
		}
		else if(tile.TileType == TileType.AlliancePortal)
		{
			allianceId = tile.PortalData.AllianceId;
		}

		if(allianceId != PlayerData.inst.allianceId)
		{
			isSelf = false;
		}

		// Uses the tile data passed at open time, not the tile just fetched from the map.
		container.SetData (tileData);
		container.SetData (marchIDList, isSelf);
	}

	/// <summary>
	/// Builds the info panel rows from the map tile. A missing per-type record is logged and leaves
	/// configId and uniqueId at 0, but the rows are still built from those zeros. Process also
	/// calls this every second, so the durability and countdown stay current.
	/// </summary>
	void UpdateInfoData()
	{
		long configId = 0;
		long uniqueId = 0;

		TileData tile = PVPMapData.MapData.GetReferenceAt(allianceBuildingCoor);
		string nullErrorDescription = "The tile type data of {0} is NULL, the coordinate is {1}.";
		if(tile == null)
		{
			return;
		}

		switch (tileType)
		{
		case TileType.AllianceWarehouse:
			if (tile.WareHouseData == null)
			{
				D.error(nullErrorDescription, tileType.ToString(), allianceBuildingCoor.ToString());
			}
			else
			{
				configId = tile.WareHouseData.ConfigId;
				uniqueId = tile.WareHouseData.WarehouseId;
			}
			break;
		case TileType.AllianceSuperMine:
			if (tile.SuperMineData == null)
			{
				D.error(nullErrorDescription, tileType.ToString(), allianceBuildingCoor.ToString());
			}
			else
			{
				configId = tile.SuperMineData.ConfigId;
				uniqueId = tile.SuperMineData.SuperMineId;
			}
			break;
		case TileType.AlliancePortal:
			if (tile.PortalData == null)
			{
				D.error(nullErrorDescription, tileType.ToString(), allianceBuildingCoor.ToString());
			}
			else
			{
				configId = tile.PortalData.ConfigId;
				uniqueId = tile.PortalData.PortalId;
			}
			break;
		case TileType.AllianceHospital:
			if (tile.HospitalData == null)
			{
				D.error(nullErrorDescription, tileType.ToString(), allianceBuildingCoor.ToString());
			}
			else
			{
				configId = tile.HospitalData.ConfigId;
				uniqueId = tile.HospitalData.BuildingID;
			}
			break;
		case TileType.AllianceValhalla:
			if (tile.ValhallaData == null)
			{
				D.error(nullErrorDescription, tileType.ToString(), allianceBuildingCoor.ToString());
			}
			else
			{
				configId = tile.ValhallaData.ConfigId;
				uniqueId = tile.ValhallaData.BuildingID;
			}
			break;
        case TileType.AllianceTemple:
            if (tile.TempleData == null)
            {
                D.error(nullErrorDescription, tileType.ToString(), allianceBuildingCoor.ToString());
            }
            else
            {
                configId = tile.TempleData.ConfigId;
                uniqueId = tile.TempleData.templeId;
				// Only temples show the super-defend slot and use the second demolish button in
				// place of the first.
				container.ShowSuperDefend();
				demolishBtn.gameObject.SetActive(false);
				demolishBtn1.gameObject.SetActive(true);
            }
            break;
		default:
			break;
		}

		string stateString = AllianceBuildUtils.GetAllianceBuildingStateString (allianceBuildingCoor, tileType);
		// Current over full durability, for example "800/1000". Troop count below follows the same
		// form.
		string health = AllianceBuildUtils.CalcAllianceBuildingDurability (configId, uniqueId) + "/" + AllianceBuildUtils.GetFullDurability (configId).ToString ();
		string troopCount = AllianceBuildUtils.GetAllianceBuildingCurrentTroopCount (allianceBuildingCoor, tileType) + "/" + AllianceBuildUtils.GetAllianceBuildingMaxTroopCount (allianceBuildingCoor, tileType).ToString ();

		// Row order matters to the panel: state, then durability, then troops.
		AllianceBuildingConstructInfo.InfoData data = new AllianceBuildingConstructInfo.InfoData ();
		data.content.Add (stateString);
		data.content.Add (health);
		data.content.Add (troopCount);
        

		long time = AllianceBuildUtils.GetBuildingJobRemainedTime(allianceBuildingCoor, tileType);
		// A zero or negative remaining time hides the timer group.
		if(time > 0)
        {
            data.showtime = true;
			data.remaintime = time;
		}
        else
        {
            data.showtime = false;
        }
        

		if(info != null)
			info.SeedData (data);
	}

	/// <summary>
	/// Subscribes only to the database matching tileType, plus the shared second tick.
	/// RemoveEventHandler must run with the same tileType to detach the same handlers. Only OnOpen
	/// sets tileType.
	/// </summary>
	void AddEventHandler()
	{
		switch (tileType) {
		case TileType.AllianceWarehouse:
			DBManager.inst.DB_AllianceWarehouse.onDataUpdate += OnWareHouseUpdated;
			DBManager.inst.DB_AllianceWarehouse.onDataRemove += OnWareHouseRemoved;
			break;
		case TileType.AllianceSuperMine:
			DBManager.inst.DB_AllianceSuperMine.onDataUpdate += OnSuperMineUpdated;
			DBManager.inst.DB_AllianceSuperMine.onDataRemove += OnSuperMineRemoved;
			break;
		case TileType.AlliancePortal:
			DBManager.inst.DB_AlliancePortal.onDataUpdate += OnPortalUpdated;
			DBManager.inst.DB_AlliancePortal.onDataRemove += OnPortalRemoved;
			break;
		case TileType.AllianceHospital:
			DBManager.inst.DB_AllianceHospital.onDataUpdate += OnHospitalUpdated;
			DBManager.inst.DB_AllianceHospital.onDataRemove += OnHospitalRemoved;
			break;
        case TileType.AllianceTemple:
			DBManager.inst.DB_AllianceTemple.onDataUpdate += OnTempleUpdated;
            DBManager.inst.DB_AllianceTemple.onDataRemoved += OnTempleRemoved;
            break;
        case TileType.AllianceValhalla:
			DBManager.inst.DB_AllianceValhalla.OnDataUpdate += OnValhallaDataUpdated;
			DBManager.inst.DB_AllianceValhalla.OnDataRemove += OnValhallaDataRemoved;
			break;
		default:
			break;
		}
		Oscillator.Instance.secondEvent += Process;
	}

	void RemoveEventHandler()
	{
		switch (tileType) {
		case TileType.AllianceWarehouse:
			DBManager.inst.DB_AllianceWarehouse.onDataUpdate -= OnWareHouseUpdated;
			DBManager.inst.DB_AllianceWarehouse.onDataRemove -= OnWareHouseRemoved;
			break;
		case TileType.AllianceSuperMine:
			DBManager.inst.DB_AllianceSuperMine.onDataUpdate -= OnSuperMineUpdated;
			DBManager.inst.DB_AllianceSuperMine.onDataRemove -= OnSuperMineRemoved;
			break;
		case TileType.AlliancePortal:
			DBManager.inst.DB_AlliancePortal.onDataUpdate -= OnPortalUpdated;
			DBManager.inst.DB_AlliancePortal.onDataRemove -= OnPortalRemoved;
			break;
		case TileType.AllianceHospital:
			DBManager.inst.DB_AllianceHospital.onDataUpdate -= OnHospitalUpdated;
			DBManager.inst.DB_AllianceHospital.onDataRemove -= OnHospitalRemoved;
			break;
		case TileType.AllianceValhalla:
			DBManager.inst.DB_AllianceValhalla.OnDataUpdate -= OnValhallaDataUpdated;
			DBManager.inst.DB_AllianceValhalla.OnDataRemove -= OnValhallaDataRemoved;
			break;
		case TileType.AllianceTemple:
			DBManager.inst.DB_AllianceTemple.onDataUpdate -= OnTempleUpdated;
			DBManager.inst.DB_AllianceTemple.onDataRemoved -= OnTempleRemoved;
			break;
		default:
			break;
		}
		// Skips unsubscribing from the tick when the oscillator reports it is not available.
		if(Oscillator.IsAvailable)
			Oscillator.Instance.secondEvent -= Process;
	}

	void Process(int time)
	{
		UpdateInfoData();
	}

	/// <summary>
	/// Each removed/updated pair filters by coordinate because the events fire for every building
	/// of that type. A removal closes the dialog, and an update re-runs UpdateUI.
	/// </summary>
	void OnWareHouseRemoved(AllianceWareHouseData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			OnCloseHandler();
		}
	}

	void OnWareHouseUpdated(AllianceWareHouseData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			UpdateUI();
		}
	}

	void OnSuperMineRemoved(AllianceSuperMineData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			OnCloseHandler();
		}
	}

	void OnSuperMineUpdated(AllianceSuperMineData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			UpdateUI();
		}
	}

	void OnPortalRemoved(AlliancePortalData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			OnCloseHandler();
		}
	}

	void OnPortalUpdated(AlliancePortalData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			UpdateUI();
		}
	}

	void OnHospitalRemoved(AllianceHospitalData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			OnCloseHandler();
		}
	}

	void OnHospitalUpdated(AllianceHospitalData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			UpdateUI();
		}
	}

	void OnValhallaDataRemoved(AllianceValhallaData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			OnCloseHandler();
		}
	}

	void OnValhallaDataUpdated(AllianceValhallaData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			UpdateUI();
		}
	}

	void OnTempleRemoved(AllianceTempleData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			OnCloseHandler();
		}
	}

	void OnTempleUpdated(AllianceTempleData obj)
	{
		if (allianceBuildingCoor.Equals (obj.Location))
		{
			UpdateUI();
		}
	}

	/// <summary>
	/// Maps the building type to a localized hint key. For a temple not owned by the player's
	/// alliance, the demolish tip is returned directly instead of the construction speed tip.
	/// </summary>
	string GetHintByTileType(TileType tileType)
	{
		string hint = string.Empty;
		string hintID = string.Empty;
		switch (tileType)
		{
		case TileType.AllianceWarehouse:
			hintID = "alliance_city_storage_brief_description";
			break;
		case TileType.AllianceSuperMine:
			hintID = "alliance_resource_building_gather_speed_tip";
			break;
		case TileType.AlliancePortal:
			hintID = "alliance_fort_troop_construction_speed_tip";
			break;
		case TileType.AllianceHospital:
			hintID = "alliance_hospital_lose_troops_tip";
			break;
		case TileType.AllianceValhalla:
			hintID = "alliance_valhalla_troops_tip";
			break;
		case TileType.AllianceTemple:
			TileData tile = PVPMapData.MapData.GetReferenceAt(allianceBuildingCoor);
			if(tile.TempleData.allianceId != PlayerData.inst.allianceId)
			{
				hint = ScriptLocalization.Get("alliance_fort_troop_demolish_tip", true);
				return hint;
			}
			hintID = "alliance_fort_troop_construction_speed_tip";
			break;
		default:
			hintID = string.Empty;
			break;
		}
		hint = ScriptLocalization.Get (hintID, true);
		return hint;
	}

	/// <summary>
	/// When the alliance has joined the current alliance war, a war-specific confirmation appears
	/// first. Accepting it calls Demolish, which shows the second confirmation.
	/// </summary>
	public void OnDemolishBtnClicked()
	{
		if (AllianceWarPayload.Instance.IsAllianceCurrentJoined () )
		{
			string title = ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);
			string content = ScriptLocalization.Get("alliance_war_demolish_confirm_description", true);
			string yes = ScriptLocalization.Get("id_uppercase_confirm", true);
			string no = ScriptLocalization.Get("id_uppercase_cancel", true);
			UIManager.inst.ShowConfirmationBox(title, content, yes, no,ChooseConfirmationBox.ButtonState.ShowBothButton,null,Demolish);
		}
		else
		{
			Demolish();
		}
	}

	void Demolish()
	{
		string buildingName = AllianceBuildUtils.GetAllianceBuildingName(tileType, allianceBuildingCoor);
		string name = ScriptLocalization.Get(buildingName, true);
		string content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_demolish_description", true), name);
		string title = ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);

		// While super-defend time remains, the text changes to a warning that names the owner of
		// the first super-defend march found in the march database. The name is empty if no march
		// is found. Keys "0" and "1" fill the placeholders with player name and building name.
		if(SuperDefendPayload.Instance.LeftTime > 0)
		{
			//search march player
			List<long> marchIDList = AllianceBuildUtils.GetAllianceBuildingMarchData (tileType, allianceBuildingCoor);
			string playerName = string.Empty;
			for(int i = 0; i < marchIDList.Count; i++)
            {
                if(SuperDefendPayload.Instance.IsSuperDefendMarch(marchIDList[i]))
                {
					DB.MarchData md = DB.DBManager.inst.DB_March.Get(marchIDList[i]);
                    if(md != null)
                    {
						playerName = md.ownerUserName;
                        break;
                    }
                }
			}

			Dictionary<string, string> _param = new Dictionary<string, string>();
			_param.Add("0", playerName);
			_param.Add("1", name);
			content = ScriptLocalization.GetWithPara("march_mega_defense_demolish_warning_description", _param, true);
		}

		string yes = ScriptLocalization.Get("id_uppercase_confirm", true);
		string no = ScriptLocalization.Get("id_uppercase_cancel", true);
		// ConfirmDemolish runs only if the player accepts this box.
		UIManager.inst.ShowConfirmationBox(title, content, yes, no, ChooseConfirmationBox.ButtonState.ShowBothButton, null, ConfirmDemolish);
	}

	/// <summary>
	/// Produces "(acronym)" followed by the building name, for example "(ABC)" plus the name. The
	/// prefix is left out when the owning alliance is not in the alliance database.
	/// </summary>
	string GetTitle()
	{
		TileData td = PVPMapData.MapData.GetReferenceAt(allianceBuildingCoor);
		AllianceData data = DBManager.inst.DB_Alliance.Get(td.AllianceID);
		StringBuilder sb = new StringBuilder();
		if(data != null)
		{
			sb.Append("(" + data.allianceAcronym + ")");
		}
		string buildingName = AllianceBuildUtils.GetAllianceBuildingName(tileType, allianceBuildingCoor);
		sb.Append(buildingName);
		return sb.ToString ();
	}

	/// <summary>
	/// Reads the owner from the map's currently selected tile, not from the dialog's coordinate.
	/// Both buttons are disabled when the player has no alliance or a different one. Otherwise
	/// warehouse, super mine, portal and temple allow rank R4 or R5, while hospital and valhalla
	/// allow only R5. For example, an R4 member sees the buttons enabled on their warehouse but
	/// disabled on their hospital.
	/// </summary>
	void UpdateDemolishBtnState()
	{
		TileData tileData = PVPSystem.Instance.Map.SelectedTile;
		long allianceId = 0;

		if(tileData.TileType == TileType.AllianceWarehouse)
		{
			allianceId = tileData.WareHouseData.AllianceId;
		}
		else if(tileData.TileType == TileType.AllianceSuperMine)
		{
			allianceId = tileData.SuperMineData.AllianceId;
		}
		else if(tileData.TileType == TileType.AllianceHospital)
		{
			allianceId = tileData.HospitalData.AllianceID;
		}
		else if(tileData.TileType == TileType.AllianceValhalla)
		{
			allianceId = tileData.ValhallaData.AllianceID;
		}
		else if(tileData.TileType == TileType.AllianceTemple)
		{
			allianceId = tileData.TempleData.allianceId;
		}
		else if(tileData.TileType == TileType.AlliancePortal)
		{
			allianceId = tileData.PortalData.AllianceId;
		}

		AllianceData ad = PlayerData.inst.allianceData;
		if(ad == null || allianceId != ad.allianceId)
		{
			demolishBtn.isEnabled = false;
			demolishBtn1.isEnabled = false;
			return;
		}

		bool state = false;
		switch (tileType)
		{
		case TileType.AllianceWarehouse:
		case TileType.AllianceSuperMine:
		case TileType.AlliancePortal:
		case TileType.AllianceTemple:
			state = Utils.IsR5Member() || Utils.IsR4Member();
			break;
		case TileType.AllianceHospital:
		case TileType.AllianceValhalla:
			state = Utils.IsR5Member();
			break;
		default:
			break;
		}

		demolishBtn.isEnabled = state;
		demolishBtn1.isEnabled = state;
	}

	/// <summary>
	/// Sends the building's k, x and y with no response callback. Temples use their own action, and
	/// every other type, including unlisted ones, uses the generic take-back action. The dialog
	/// closes right away without waiting for the server.
	/// </summary>
	void ConfirmDemolish()
	{
		Hashtable postData = new Hashtable();
		postData["k"] = allianceBuildingCoor.K;
		postData["x"] = allianceBuildingCoor.X;
		postData["y"] = allianceBuildingCoor.Y;

		switch(tileType)
		{
		case TileType.AllianceWarehouse:
		case TileType.AllianceSuperMine:
		case TileType.AlliancePortal:
		case TileType.AllianceHospital:
		case TileType.AllianceValhalla:
		default:
			MessageHub.inst.GetPortByAction("Map:takeBackAllianceBuilding").SendRequest(postData, null);
			break;
		case TileType.AllianceTemple:
			MessageHub.inst.GetPortByAction("Map:takeBackAllianceTemple").SendRequest(postData, null);
			break;
		}

		OnCloseButtonPress();
	}
}
