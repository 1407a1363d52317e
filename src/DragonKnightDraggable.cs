using UnityEngine;

/// <summary>
/// Lets the player turn the dragon knight model by dragging it. Dragging tells whether a knight is
/// being dragged right now, so its animations can hold still meanwhile.
/// </summary>
public class DragonKnightDraggable : MonoBehaviour
{
	public static bool Dragging { get; private set; }

	/// <summary>
	/// Degrees the model turns per pixel dragged.
	/// </summary>
	public float rotateSpeed = 0.5f;

	public Transform target;

	void OnDragStart()
	{
		Dragging = true;
	}

	void OnDrag(Vector2 delta)
	{
		Transform t = target != null ? target : transform;
		Vector3 angles = t.localEulerAngles;
		t.localEulerAngles = new Vector3(angles.x, angles.y - delta.x * rotateSpeed, angles.z);
	}

	void OnDragEnd()
	{
		Dragging = false;
	}

	void OnDisable()
	{
		Dragging = false;
	}
}
