using UnityEngine;

/// <summary>
/// The city map prefab's root: the parent of the city's building slots.
/// </summary>
public class CityMapPrefabs : MonoBehaviour
{
}
