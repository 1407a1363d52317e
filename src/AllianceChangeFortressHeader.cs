/*
 * Builds one rename row for each alliance building slot in config groups 0, 1, 2 and 8, pairs each
 * row with the player's alliance's stored building data, and sends confirmed renames together in
 * one server request. Pressing change calls DoModify on every row. Each row whose edit is valid
 * and changed runs its callback, which queues a ChangeNameOperation holding the tile type, the
 * building id and the row's current name. Update polls each frame: it sets the change button from
 * IsOkay and, when the queue is not empty, packs every queued operation into one "building_names"
 * array, sends it and empties the queue. A successful reply rebuilds the rows and shows a toast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class AllianceChangeFortressHeader : AllianceCustomizeHeader
{
	public UIGrid m_Grid;
	public UIButton m_ChangeButton;
	public GameObject m_FortressItemPrefab;

	/// <summary>
	/// Holds the rows currently parented under m_Grid; ClearData destroys them and empties this
	/// list, so after UpdateUI it matches the grid's contents.
	/// </summary>
	private List<AllianceChangeFortressItemRenderer> m_ItemList = new List<AllianceChangeFortressItemRenderer>();

    /// <summary>
    /// Filled by row callbacks during OnChangeFortressNames and drained by the next Update, so
    /// renames from one press go out in a single request.
    /// </summary>
    private List<ChangeNameOperation> m_allChangeNameOperation = new List<ChangeNameOperation>();
    
    private struct ChangeNameOperation
    {
        public TileType tileType;
        public long buildingId;
        public string name;

        public ChangeNameOperation(TileType tileType, long buildingId, string name)
        {
            this.tileType = tileType;
            this.buildingId = buildingId;
            this.name = name;
        }
    }
    
    /// <summary>
    /// Each row decides for itself whether to queue, so unchanged or invalid rows add nothing; if
    /// no row qualifies, the queue stays empty and Update sends nothing.
    /// </summary>
    public void OnChangeFortressNames(){
        for(int i = 0; i < m_ItemList.Count; i++){
            m_ItemList[i].DoModify();
        }       
    }

    private void AddChangeNameOperation(TileType tileType, long buildingId, string name)
    {
        m_allChangeNameOperation.Add(new ChangeNameOperation(tileType, buildingId, name));
    }

    /// <summary>
    /// On success the rows are rebuilt from current data, so every row starts unchanged again; on
    /// failure the edited rows are left as they are.
    /// </summary>
    private void SetupAllianceCallback(bool ret, object data)
    {
        if (ret)
        {
            UpdateUI();
            UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_alliance_building_name_change_success", true));
        }
        else
        {
            
        }
    }
    
	/// <summary>
	/// When expanded, the rows are rebuilt from current data; when collapsed, they are destroyed.
	/// </summary>
	protected override void UpdatePanel ()
	{
		base.UpdatePanel ();
		if (IsExpanded) {
            UpdateUI();
			return;
		}
	    ClearData();
    }

	protected AllianceChangeFortressItemRenderer CreateRenameItem()
	{
		// The clone is activated and its scale reset to one under the grid; the caller must still
		// call SetData on the returned renderer.
		var itemGo = Utils.DuplicateGOB(m_FortressItemPrefab, m_Grid.transform);
		itemGo.SetActive(true);
		itemGo.transform.localScale = Vector3.one;
		var item = itemGo.GetComponent<AllianceChangeFortressItemRenderer>();
		return item;
    }

	protected override void UpdateUI()
	{
		ClearData();
        // Each callback captures that iteration's fortressData and item, so it queues the id and
        // current name of its own building; a slot with no stored data gets a row that is not
        // editable, with its input hidden.
        List<AllianceBuildingStaticInfo> mainbuildings =  ConfigManager.inst.DB_AllianceBuildings.GetTotalBuildings(0);
		for (int i = 0; i < mainbuildings.Count; ++i)
		{
			AllianceChangeFortressItemRenderer item = CreateRenameItem();
            DB.AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.GetMyFortressDataByBuildingConfigId(mainbuildings[i].internalId);         
            string name = fortressData == null ? string.Empty : fortressData.Name;           
            item.SetData(mainbuildings[i].LocalName, name, (fortressData != null), () => {
                this.AddChangeNameOperation(TileType.AllianceFortress, fortressData.fortressId, item.Name);
            });
            m_ItemList.Add(item);
		}

        // Group 1 is looked up in the same fortress data and queued with the same AllianceFortress
        // tile type as group 0.
        List<AllianceBuildingStaticInfo> buildings = ConfigManager.inst.DB_AllianceBuildings.GetTotalBuildings(1);
        for (int i = 0; i < buildings.Count; ++i)
        {
            AllianceChangeFortressItemRenderer item = CreateRenameItem();
            DB.AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.GetMyFortressDataByBuildingConfigId(buildings[i].internalId);
            string name = fortressData == null ? string.Empty : fortressData.Name;
            item.SetData(buildings[i].LocalName, name, (fortressData != null), () =>
            {
                this.AddChangeNameOperation(TileType.AllianceFortress, fortressData.fortressId, item.Name);
            });
            m_ItemList.Add(item);
        }

        // Group 2 is looked up in warehouse data and queued as AllianceWarehouse with WarehouseId
        // as the building id.
        List<AllianceBuildingStaticInfo> warehouses = ConfigManager.inst.DB_AllianceBuildings.GetTotalBuildings(2);
        for (int i = 0; i < warehouses.Count; ++i)
        {
            AllianceChangeFortressItemRenderer item = CreateRenameItem();
            DB.AllianceWareHouseData warehouseData = DBManager.inst.DB_AllianceWarehouse.GetMyWarehouseDataByBuildingConfigId(warehouses[i].internalId);
            string name = warehouseData == null ? string.Empty : warehouseData.Name;
            item.SetData(warehouses[i].LocalName, name, (warehouseData != null), () =>
            {
                this.AddChangeNameOperation(TileType.AllianceWarehouse, warehouseData.WarehouseId, item.Name);
            });
            m_ItemList.Add(item);
        }
        
        // Group 8 is looked up in hospital data and queued as AllianceHospital with BuildingID as
        // the building id.
        List<AllianceBuildingStaticInfo> hospitals = ConfigManager.inst.DB_AllianceBuildings.GetTotalBuildings(8);
        for(int i=0; i<hospitals.Count; ++i)
        {
            AllianceChangeFortressItemRenderer item = CreateRenameItem();
            DB.AllianceHospitalData hospitalData = DBManager.inst.DB_AllianceHospital.GetMyHospitalDataByBuildingConfigId(hospitals[i].internalId);
            string name = hospitalData == null ? string.Empty : hospitalData.Name;
            item.SetData(hospitals[i].LocalName, name, (hospitalData != null), () =>
            {
                this.AddChangeNameOperation(TileType.AllianceHospital, hospitalData.BuildingID, item.Name);
            });
            
            m_ItemList.Add(item);
        }

        // Once repositioning finishes, OnReposition sets the grid to a fixed local position,
        // replacing wherever the layout left it.
        m_Grid.onReposition = OnReposition;
		m_Grid.Reposition();
	}
	private void OnReposition(){
        m_Grid.transform.localPosition = new Vector3(-470, -358, 0);
	}
	/// <summary>
	/// Math.Sign reduces the id difference to -1, 0 or 1; for example, ids 7 and 3 give 1.
	/// </summary>
	private static int Compare(DB.AllianceFortressData x, DB.AllianceFortressData y){
		return Math.Sign(x.fortressId - y.fortressId);
	}

	private void ClearData()
	{
		int itemCount = m_ItemList.Count;
		for (int i = 0; i < itemCount; ++i)
		{
			var item = m_ItemList[i];
			// Destroy takes effect only at the end of the frame, so unparenting first removes the
			// row from m_Grid's children at once, before UpdateUI adds new rows and repositions.
			item.transform.parent = null;
			GameObject.Destroy(item.gameObject);
		}
		m_ItemList.Clear();
	}

	/// <summary>
	/// True only when at least one editable row has changed and every editable row is valid; rows
	/// that are not editable are ignored. Example: one changed valid row and one untouched row give
	/// true, but if the changed row is invalid the result is false.
	/// </summary>
	private bool IsOkay
	{
		get
		{
			bool result = true;
            bool isChanged = false;
			for (int i = 0; i < m_ItemList.Count; ++i)
			{
                if (m_ItemList[i].Editable)
                {
                    if (m_ItemList[i].IsChanged)
                    {
                        isChanged = true;
                    }
                    result &= m_ItemList[i].isOkay;
                }
			}
			return isChanged && result;
		}
	}

	private void Update()
    {
        // The button state is recomputed every frame from the rows' current state.
        m_ChangeButton.isEnabled = IsOkay;
        if (m_allChangeNameOperation.Count > 0){
            var array = new ArrayList();
            foreach(var op in m_allChangeNameOperation) {
                var dict = new Hashtable();
                dict["type"] = (int)op.tileType;
                dict["building_id"] = op.buildingId;
                // The tile type is sent as its integer value, and each name passes through
                // IllegalWordsUtils.Filter before it is sent.
                dict["name"] = IllegalWordsUtils.Filter(op.name);
                array.Add(dict);
            }
            var hashtable = new Hashtable();
            hashtable["building_names"] = array;
            MessageHub.inst.GetPortByAction("Alliance:changeAllianceBuildingName").SendRequest(hashtable, SetupAllianceCallback);
            // Clearing right after sending keeps the same operations from being sent again on the
            // next frame.
            m_allChangeNameOperation.Clear();
        }
	}
}
