using UnityEngine;

/// <summary>
/// The camera over the city. Its zoom (the camera's orthographic size) eases toward TargetZoom;
/// zoomSmoothFactor is about the time in seconds it takes, and zoomSpeed scales the player's pinch.
/// </summary>
public class CityCamera : MonoBehaviour
{
	public float zoomSmoothFactor = 0.2f;
	public float zoomSpeed = 1f;

	private Camera _camera;

	public float TargetZoom { get; set; }

	private void Awake()
	{
		_camera = GetComponent<Camera>();
		TargetZoom = _camera.orthographicSize;
	}

	private void Update()
	{
		float t = zoomSmoothFactor > 0f ? Mathf.Clamp01(Time.deltaTime / zoomSmoothFactor) : 1f;
		_camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, TargetZoom, t);
	}
}
