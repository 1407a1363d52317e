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
