using UnityEngine;

/// <summary>
/// The ring of action buttons shown around the tile the player touched on the kingdom map. Para
/// holds the tile it was opened for.
/// </summary>
public class KingdomTouchCircle : MonoBehaviour
{
	public class Parameter
	{
		public TileData tData;
	}

	/// <summary>The circle placed in the kingdom scene; null while none is loaded.</summary>
	public static KingdomTouchCircle Instance { get; private set; }

	public Parameter Para;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Close()
	{
		Para = null;
		gameObject.SetActive(false);
	}
}
