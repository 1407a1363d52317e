using UnityEngine;

/// <summary>
/// The camera over the world map. StartAutoZoom plays the zoom from far out in to the camera's
/// normal view (its orthographic size).
/// </summary>
public class TileCamera : MonoBehaviour
{
	/// <summary>How many times the normal view the zoom starts from.</summary>
	public float autoZoomFrom = 2f;
	public float autoZoomTime = 1f;

	private Camera _camera;
	private float _normalSize;
	private float _autoZoomElapsed = -1f;

	private void Awake()
	{
		_camera = GetComponent<Camera>();
		_normalSize = _camera.orthographicSize;
	}

	/// <summary>
	/// The part of the map the camera sees, in world units. The camera looks straight down the
	/// map, so the view is its orthographic size high and as wide as the screen's aspect makes it.
	/// </summary>
	public Rect GetViewport()
	{
		float halfHeight = _camera.orthographicSize;
		float halfWidth = halfHeight * Screen.width / Screen.height;
		Vector3 center = transform.position;
		return new Rect(center.x - halfWidth, center.y - halfHeight, halfWidth * 2f, halfHeight * 2f);
	}

	/// <summary>
	/// The point of the map (z 0) under a screen position.
	/// </summary>
	public Vector3 GetWorldHitPoint(Vector2 screenPosition)
	{
		float unitsPerPixel = 2f * _camera.orthographicSize / Screen.height;
		Vector3 center = transform.position;
		return new Vector3(center.x + (screenPosition.x - Screen.width * 0.5f) * unitsPerPixel,
			center.y + (screenPosition.y - Screen.height * 0.5f) * unitsPerPixel, 0f);
	}

	/// <summary>
	/// Moves the view by offset, in world units.
	/// </summary>
	public void Translate(Vector3 offset)
	{
		transform.position += offset;
		if (ActiveKingdomOnly && PVPMapData.MapData != null)
			ClampToKingdom(PVPMapData.MapData, PlayerData.inst.playerCityData.cityLocation.K);
	}

	/// <summary>
	/// While set, the view cannot be moved out of the kingdom the player's city stands in.
	/// </summary>
	public bool ActiveKingdomOnly;

	/// <summary>
	/// Keeps the view's centre on the kingdom's playable tiles, (1, 1) to (1279, 2559); world y
	/// drops as tile Y grows.
	/// </summary>
	private void ClampToKingdom(DynamicMapData mapData, long kingdom)
	{
		Coordinate upperLeft = new Coordinate();
		upperLeft.K = kingdom;
		upperLeft.X = 1;
		upperLeft.Y = 1;
		Coordinate bottomRight = upperLeft;
		bottomRight.X = 1279;
		bottomRight.Y = 2559;
		Vector3 a = mapData.ConvertTileKXYToWorldPosition(upperLeft);
		Vector3 b = mapData.ConvertTileKXYToWorldPosition(bottomRight);
		Vector3 position = transform.position;
		position.x = Mathf.Clamp(position.x, a.x, b.x);
		position.y = Mathf.Clamp(position.y, b.y, a.y);
		transform.position = position;
	}

	public void StartAutoZoom()
	{
		_autoZoomElapsed = 0f;
		_camera.orthographicSize = _normalSize * autoZoomFrom;
	}

	private void Update()
	{
		if (_autoZoomElapsed < 0f)
		{
			return;
		}
		_autoZoomElapsed += Time.deltaTime;
		float t = autoZoomTime > 0f ? Mathf.Clamp01(_autoZoomElapsed / autoZoomTime) : 1f;
		_camera.orthographicSize = Mathf.Lerp(_normalSize * autoZoomFrom, _normalSize, t);
		if (t >= 1f)
		{
			_autoZoomElapsed = -1f;
		}
	}
}
