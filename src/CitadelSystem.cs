using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The city scene: its background, its map of building prefabs and the resource effects.
/// </summary>
public class CitadelSystem : MonoBehaviour
{
	private static CitadelSystem _inst;

	private const string BEGINNER_TUTORIAL = "beginner";

	public GameObject citybggo;
	public CityMapPrefabs CMP;
	public GameObject idleEffectGOB;
	public GameObject foodCollectionGOB;
	public GameObject woodCollectionGOB;
	public GameObject oreCollectionGOB;
	public GameObject silverCollectionGOB;

	public static CitadelSystem inst
	{
		get
		{
			if (_inst == null)
			{
				GameObject go = new GameObject("CitadelSystem");
				DontDestroyOnLoad(go);
				_inst = go.AddComponent<CitadelSystem>();
			}
			return _inst;
		}
	}

	/// <summary>
	/// While the beginner tutorial is not finished, starts its steps still queued, or loads them
	/// from the step the player has reached (the first one for a new player) and starts them.
	/// </summary>
	public void CheckTutorial()
	{
		TutorialManager tutorial = TutorialManager.Instance;
		if (tutorial.CheckTutorialIsFinish() || tutorial.IsRunning)
		{
			return;
		}
		if (tutorial.DataQueue.Count > 0)
		{
			tutorial.Startup();
			return;
		}
		NewTutorial.Instance.InitTutorial(BEGINNER_TUTORIAL);
		NewTutorial.Instance.LoadTutorialData(NewTutorial.Instance.GetRecordPoint(BEGINNER_TUTORIAL));
	}

	/// <summary>
	/// Starts what runs along with the city once it is up the first time: the timer bars over the
	/// buildings, the timer chest, the idle building hints; then the tutorial and the dragon's level-ups.
	/// </summary>
	public void Startup()
	{
		if (TimerChest == null)
		{
			TimerBarManager.Instance.Startup();
			GameObject chest = new GameObject("TimerChest");
			chest.transform.parent = transform;
			TimerChest = chest.AddComponent<TimerChestManager>();
			TimerChest.Init();
			UIEventListener.Get(chest).onClick = go => TimerChest.OpenTimerChestPopup();
			DB.DBManager.inst.DB_User.onDataChanged += TimerChest.OnDataChanged;
			BuildingHintManager.Instance.Init();
			DB.DBManager.inst.DB_Dragon.onDataChanged += OnDragonChanged;
		}
		CheckTutorial();
		OpenDragonLevelUpPopUp();
	}

	/// <summary>A change of the player's dragon announces a level it reached, unless one is being announced.</summary>
	private void OnDragonChanged(long uid)
	{
		if (uid == PlayerData.inst.uid && !UI.UIManager.inst.IsPopupExist("Dragon/DragonLevelUpPopup"))
			OpenDragonLevelUpPopUp();
	}

	/// <summary>The timer chest of the city; null until the city has started.</summary>
	public TimerChestManager TimerChest { get; private set; }

	/// <summary>
	/// Offers the daily sign-in once the tutorial is done and the player has not signed in today.
	/// </summary>
	public void OpenSignInPopUp()
	{
		if (TutorialManager.Instance.CheckTutorialIsFinish() && !Utils.IsSignedIn())
		{
			UI.UIManager.inst.OpenPopup("Sign/SignPopup", null);
		}
	}

	/// <summary>
	/// Leaves the city for the world map behind the cloud cover, which lifts a frame after the map
	/// is set up (the first time); onShown runs once it has lifted.
	/// </summary>
	public void OnLoadWorldMap(Action onShown = null)
	{
		UI.UIManager.inst.Cloud.CoverCloud(() =>
		{
			GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
			if (PVPSystem.Instance.Controller == null)
			{
				PVPMapData.Initialize();
				PVPSystem.Instance.Setup(PVPMapData.MapData);
			}
			Utils.ExecuteInSecs(0f, () => UI.UIManager.inst.Cloud.PokeCloud(onShown));
		});
	}

	/// <summary>Shows the city: its background, its map with the player's buildings and the HUD's city part.</summary>
	public void Show()
	{
		SetCityActive(true);
		UI.UIManager.inst.publicHUD.SwitchToPart(GAME_LOCATION.CITY);
		PlaceBuildings();
	}

	/// <summary>Hides the city at once, e.g. when the world map covers it.</summary>
	public void ForceHide()
	{
		SetCityActive(false);
	}

	/// <summary>
	/// Moves the city camera so that the building shows on screen where the UI widget is, e.g. next
	/// to the info panel of a dialog. A zoomDistance above zero first sets the camera's zoom; zero
	/// keeps the current one. The city is flat and seen straight on, so the camera only slides in
	/// x and y.
	/// </summary>
	public void FocusConstructionBuilding(GameObject building, UIWidget alignTarget, float zoomDistance)
	{
		CityCamera cityCamera = UI.UIManager.inst.cityCamera;
		Camera camera = cityCamera.GetComponent<Camera>();
		if (zoomDistance > 0f)
		{
			camera.orthographicSize = zoomDistance;
			cityCamera.TargetZoom = zoomDistance;
		}
		Vector3 target = UI.UIManager.inst.ui2DCamera.WorldToScreenPoint(alignTarget.transform.position);
		Vector3 buildingPos = building.transform.position;
		Vector3 onScreen = camera.WorldToScreenPoint(buildingPos);
		// Pixels per world unit along each axis at the current zoom.
		float pixelsX = camera.WorldToScreenPoint(buildingPos + new Vector3(1f, 0f, 0f)).x - onScreen.x;
		float pixelsY = camera.WorldToScreenPoint(buildingPos + new Vector3(0f, 1f, 0f)).y - onScreen.y;
		Vector3 cameraPos = cityCamera.transform.position;
		cameraPos.x += (onScreen.x - target.x) / pixelsX;
		cameraPos.y += (onScreen.y - target.y) / pixelsY;
		cityCamera.transform.position = cameraPos;
	}

	/// <summary>
	/// The building objects standing in the city; each building adds itself when it is set up
	/// (BuildingControllerNew.InitBuilding) and leaves on Dispose.
	/// </summary>
	public List<GameObject> GobBuildings = new List<GameObject>();

	/// <summary>The root of the city map the plots and buildings hang under.</summary>
	public GameObject MapRoot
	{
		get { return CMP == null ? null : Utils.FindChild(CMP.gameObject, "MapRoot"); }
	}

	public BuildingController MStronghold
	{
		get { return GetBuildingByType("stronghold"); }
	}

	/// <summary>The building object showing the item; null when none stands in the city.</summary>
	public BuildingController GetBuildControllerFromBuildingItem(CityManager.BuildingItem item)
	{
		if (item == null)
		{
			return null;
		}
		for (int i = 0; i < GobBuildings.Count; i++)
		{
			BuildingController bc = GobBuildings[i] == null ? null : GobBuildings[i].GetComponent<BuildingController>();
			if (bc != null && bc.mBuildingItem != null && bc.mBuildingItem.mID == item.mID)
			{
				return bc;
			}
		}
		return null;
	}

	public BuildingController GetUniversity()
	{
		return GetBuildingByType("university");
	}

	public BuildingController GetForge()
	{
		return GetBuildingByType("forge");
	}

	public BuildingController GetDKForge()
	{
		return GetBuildingByType("dk_forge");
	}

	public List<BuildingController> GetHospitals()
	{
		List<BuildingController> hospitals = new List<BuildingController>();
		for (int i = 0; i < GobBuildings.Count; i++)
		{
			BuildingController bc = GobBuildings[i] == null ? null : GobBuildings[i].GetComponent<BuildingController>();
			if (bc != null && bc.mBuildingItem != null && bc.mBuildingItem.mType == "hospital")
			{
				hospitals.Add(bc);
			}
		}
		return hospitals;
	}

	/// <summary>The wall's defense button: opens the wall status screen.</summary>
	public void OnWallDefensePressed()
	{
		UI.UIManager.inst.OpenDlg("WallDefense");
	}

	public BuildingController GetBuildingByType(string type)
	{
		for (int i = 0; i < GobBuildings.Count; i++)
		{
			BuildingController bc = GobBuildings[i] == null ? null : GobBuildings[i].GetComponent<BuildingController>();
			if (bc != null && bc.mBuildingItem != null && bc.mBuildingItem.mType == type)
			{
				return bc;
			}
		}
		return null;
	}

	/// <summary>The buildings standing in the city, by building id.</summary>
	private readonly Dictionary<long, BuildingControllerNew> _placed = new Dictionary<long, BuildingControllerNew>();

	private bool _followsCityMap;

	/// <summary>
	/// Puts up a building for each row of the player's city map not standing yet, and from then on
	/// follows the table: a new row is put up, a changed one refreshed, a removed one taken down.
	/// </summary>
	private void PlaceBuildings()
	{
		if (CMP == null)
		{
			return;
		}
		if (!_followsCityMap)
		{
			_followsCityMap = true;
			DB.DBManager.inst.DB_CityMap.onDataCreated += OnCityMapChanged;
			DB.DBManager.inst.DB_CityMap.onDataUpdated += OnCityMapChanged;
			DB.DBManager.inst.DB_CityMap.onDataRemoved += OnCityMapRemoved;
		}
		List<DB.CityMapData> rows = DB.DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId);
		for (int i = 0; i < rows.Count; i++)
		{
			OnCityMapChanged(rows[i]);
		}
	}

	/// <summary>
	/// A building whose level takes it to another look (CityManager's icon level) is put up again
	/// from that look's prefab; otherwise it reads its row again.
	/// </summary>
	private void OnCityMapChanged(DB.CityMapData row)
	{
		if (CMP == null || row == null || row.uid != PlayerData.inst.uid || row.cityId != PlayerData.inst.cityId)
		{
			return;
		}
		CityManager.BuildingItem item = CityManager.inst.GetBuildingFromID(row.buildingId);
		BuildingControllerNew building;
		if (_placed.TryGetValue(row.buildingId, out building) && building != null)
		{
			if (CityManager.inst.GetIconLevelFromBuildingLevel(building.Level, item.mType) == CityManager.inst.GetIconLevelFromBuildingLevel(item.mLevel, item.mType))
			{
				building.RefreshStats();
				return;
			}
			TakeDown(row.buildingId);
		}
		PutUp(item);
	}

	private void OnCityMapRemoved(DB.CityMapData row)
	{
		TakeDown(row.buildingId);
	}

	/// <summary>
	/// Makes the building from the prefab of its type and look (Prefab/City/&lt;type&gt;_l&lt;n&gt;, as the
	/// loading caches them) under the map's building layer, named after its type, on its plot.
	/// </summary>
	private void PutUp(CityManager.BuildingItem item)
	{
		int iconLevel = CityManager.inst.GetIconLevelFromBuildingLevel(item.mLevel, item.mType);
		BuildingControllerNew prefab = AssetManager.Instance.HandyLoad("Prefab/City/" + item.mType + "_l" + iconLevel, typeof(BuildingControllerNew)) as BuildingControllerNew;
		if (prefab == null)
		{
			return;
		}
		GameObject go = Utils.DuplicateGOB(prefab.gameObject, BuildingLayer);
		go.name = item.mType;
		BuildingControllerNew building = go.GetComponent<BuildingControllerNew>();
		building.mBuildingItem = item;
		building.SetMapLocation(item.mSlotid);
		building.InitBuilding();
		_placed[item.mID] = building;
	}

	private void TakeDown(long buildingId)
	{
		BuildingControllerNew building;
		if (!_placed.TryGetValue(buildingId, out building))
		{
			return;
		}
		_placed.Remove(buildingId);
		if (building != null)
		{
			building.Dispose();
			CityPlotController.SetVisible(building.mBuildingItem.mSlotid, true);
			Destroy(building.gameObject);
		}
	}

	/// <summary>The map's building layer, MapRoot/buildings, made when the map has none.</summary>
	private Transform BuildingLayer
	{
		get
		{
			GameObject root = MapRoot;
			if (root == null)
			{
				root = new GameObject("MapRoot");
				root.transform.parent = CMP.transform;
			}
			GameObject layer = Utils.FindChild(root, "buildings");
			if (layer == null)
			{
				layer = new GameObject("buildings");
				layer.transform.parent = root.transform;
			}
			return layer.transform;
		}
	}

	private void SetCityActive(bool active)
	{
		if (citybggo != null)
		{
			citybggo.SetActive(active);
		}
		if (CMP != null)
		{
			CMP.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Opens the level-up popup of the next dragon level not announced yet (the stat
	/// "last_notify_dragon_level" keeps the last one announced); nothing when all are.
	/// </summary>
	public void OpenDragonLevelUpPopUp()
	{
		DB.DragonData dragon = PlayerData.inst.dragonData;
		if (dragon == null)
			return;
		DB.StatsData notified = DB.DBManager.inst.DB_Stats.Get("last_notify_dragon_level");
		long lastLevel = notified != null ? notified.count : 1;
		if (dragon.Level <= lastLevel)
			return;
		DragonLevelUpPopup.Parameter param = new DragonLevelUpPopup.Parameter();
		param.level = (int)lastLevel + 1;
		UI.UIManager.inst.OpenPopup("Dragon/DragonLevelUpPopup", param);
	}
}
