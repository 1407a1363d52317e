// Stand-in for the NGUI toolkit's UICamera: the event system's current touch and camera.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static int currentTouchID = -1;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Camera currentCamera;
}
