/// <summary>
/// A pool of PrefabManagerEx: a CacheInfo that also knows its prefab's name and asset path, and
/// whether the prefab is loaded yet.
/// </summary>
public class CacheInfoEx : CacheInfo
{
	public string prefabName;
	public string assetPath;
	public CacheInfoExState state = CacheInfoExState.NotReady;

	/// <summary>Destroys the pooled instances.</summary>
	public void Clear()
	{
		// Before Init there is no pool yet.
		if (prefab == null)
		{
			return;
		}
		while (HasCachedGameObject)
		{
			UnityEngine.Object.Destroy(Allocate());
		}
	}
}
