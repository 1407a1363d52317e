using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The city scene: its background, its map of building prefabs and the resource effects.
/// </summary>
public class CitadelSystem : MonoBehaviour
{
	private static CitadelSystem _inst;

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
	/// Starts the tutorial steps still queued while the beginner tutorial is not finished.
	/// </summary>
	public void CheckTutorial()
	{
		TutorialManager tutorial = TutorialManager.Instance;
		if (!tutorial.CheckTutorialIsFinish() && !tutorial.IsRunning && tutorial.DataQueue.Count > 0)
		{
			tutorial.Startup();
		}
	}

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

	/// <summary>Shows the city: its background and its map.</summary>
	public void Show()
	{
		SetCityActive(true);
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
