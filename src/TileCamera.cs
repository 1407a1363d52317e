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
