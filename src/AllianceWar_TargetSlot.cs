using DB;
using UnityEngine;

/// <summary>
/// The map model of a war's target in the alliance war screens: a city of its level, a fortress or
/// turret, the altar, or the portal of a boss. A new target replaces the model shown; layerIndex is
/// the layer the model is drawn on.
/// </summary>
public class AllianceWar_TargetSlot : MonoBehaviour
{
	private const string TILE_PREFAB_PATH = "Prefab/Tiles/";

	public int layerIndex;

	private GameObject _model;

	/// <summary>
	/// Shows the target of the rally, raised by yOffset. isWarList: the fortress shows its state
	/// as in the war list.
	/// </summary>
	public void Setup(long rallyId, float yOffset, bool isWarList)
	{
		RallyData rallyData = DBManager.inst.DB_Rally.Get(rallyId);
		if (rallyData == null)
		{
			SetEmpty();
			return;
		}
		if (rallyData.fortressId != 0)
		{
			AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.Get(rallyData.fortressId);
			if (fortressData != null)
			{
				ShowFortress(fortressData, isWarList);
			}
			else
			{
				TempSetTemple(rallyData.location);
			}
		}
		else if (rallyData.type == RallyData.RallyType.TYPE_RALLY_RAB)
		{
			ShowModel(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Portal));
		}
		else if (rallyData.targetCityId != 0)
		{
			SetCity(rallyData.targetCityId);
		}
		else
		{
			SetEmpty();
		}
		if (_model != null)
		{
			_model.transform.localPosition = new Vector3(0f, yOffset, 0f);
		}
	}

	public void SetFortress(long fortressId)
	{
		AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.Get(fortressId);
		if (fortressData == null)
		{
			SetEmpty();
			return;
		}
		ShowFortress(fortressData, true);
	}

	/// <summary>
	/// The city model of the city's level, raised by yOffset; nothing while the city is unknown.
	/// </summary>
	public void SetCity(long cityId, float yOffset = 0f)
	{
		CityData cityData = DBManager.inst.DB_City.Get(cityId);
		if (cityData == null)
		{
			SetEmpty();
			return;
		}
		string[] names = MapUtils.CityPrefabNames;
		int index = Mathf.Clamp(cityData.level - 1, 0, names.Length - 1);
		ShowModel(names[index]);
		if (_model != null)
		{
			_model.transform.localPosition = new Vector3(0f, yOffset, 0f);
		}
	}

	/// <summary>
	/// The altar standing at location (the temple has no record of its own in the war list).
	/// </summary>
	public void TempSetTemple(Coordinate location)
	{
		ShowModel(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Temple));
		if (_model != null)
		{
			AllianceDragonAltarController altar = _model.GetComponent<AllianceDragonAltarController>();
			if (altar != null)
			{
				altar.Reset();
			}
		}
	}

	public void SetEmpty()
	{
		if (_model != null)
		{
			Object.Destroy(_model);
			_model = null;
		}
	}

	public void SetLayer(string layerName)
	{
		layerIndex = LayerMask.NameToLayer(layerName);
		ApplyLayer();
	}

	private void ShowFortress(AllianceFortressData fortressData, bool isWarList)
	{
		AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(fortressData.ConfigId);
		int type = staticInfo != null ? staticInfo.type : (int)AllianceBuilding_type.Fortress;
		ShowModel(MapUtils.GetAllianceBuildingPrefab(type));
		if (_model == null)
		{
			return;
		}
		AllianceFortressController controller = _model.GetComponent<AllianceFortressController>();
		if (controller != null)
		{
			if (isWarList)
			{
				controller.UpdateForWarList(fortressData);
			}
			else
			{
				controller.Reset();
			}
		}
	}

	private void ShowModel(string prefabName)
	{
		SetEmpty();
		if (string.IsNullOrEmpty(prefabName))
		{
			return;
		}
		GameObject prefab = AssetManager.Instance.HandyLoad(TILE_PREFAB_PATH + prefabName, null) as GameObject;
		if (prefab == null)
		{
			return;
		}
		_model = Object.Instantiate(prefab);
		_model.name = prefabName;
		_model.transform.parent = transform;
		_model.transform.localPosition = Vector3.zero;
		_model.transform.localScale = Vector3.one;
		ApplyLayer();
	}

	private void ApplyLayer()
	{
		if (_model == null)
		{
			return;
		}
		Transform[] transforms = _model.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++)
		{
			transforms[i].gameObject.layer = layerIndex;
		}
	}
}
