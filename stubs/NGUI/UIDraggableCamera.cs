// Stand-in for the NGUI toolkit's UIDraggableCamera and UIDragCamera: a drag on a UIDragCamera's
// object moves the draggable camera the other way (scaled by scale), so the view follows the finger.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = Vector2.one;

	bool mPressed;

	public void Press(bool isPressed)
	{
		mPressed = isPressed;
	}

	public void Drag(Vector2 delta)
	{
		if (!mPressed || !enabled)
			return;
		Vector2 offset = new Vector2(-delta.x * scale.x, -delta.y * scale.y);
		transform.localPosition += new Vector3(offset.x, offset.y, 0f);
	}
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void Awake()
	{
		if (draggableCamera == null)
			draggableCamera = NGUITools.FindInParents<UIDraggableCamera>(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (enabled && draggableCamera != null)
			draggableCamera.Press(isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggableCamera != null)
			draggableCamera.Drag(delta);
	}
}
