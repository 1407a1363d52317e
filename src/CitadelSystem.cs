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
}
