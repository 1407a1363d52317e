// Stand-in for the NGUI toolkit's UIViewport: a camera that shows only the part of the screen between
// two corner objects, as sourceCamera sees them, its size scaled by fullSize.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();
	}

	/// <summary>
	/// The stand-in's camera has no screen rectangle, so only its orthographic size follows the
	/// corners: fullSize times the share of the screen's height between them.
	/// </summary>
	void LateUpdate()
	{
		if (mCam == null || sourceCamera == null || topLeft == null || bottomRight == null)
			return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		mCam.orthographicSize = fullSize * (tl.y - br.y) / Screen.height;
		mCam.enabled = true;
	}
}
