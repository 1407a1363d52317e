// Stand-in for the NGUI toolkit's UICamera: the event system's cameras, their event masks, and the
// current touch and hit. No touch or mouse device is attached; Raycast finds the widget under a
// screen point, the stand-in's cameras mapping screen points to the same world points.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>A touch or the mouse, as the event system tracks it.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	static readonly List<UICamera> list = new List<UICamera>();

	/// <summary>Called for every drag the event system sends, with the dragged object and the move.</summary>
	public static VectorDelegate onDrag;

	public static int currentTouchID = -1;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Camera currentCamera;
	/// <summary>Set by the event system while it sends a touch or click event; null otherwise.</summary>
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;
	public static RaycastHit lastHit;

	/// <summary>Layers whose objects this camera sends events to.</summary>
	public LayerMask eventReceiverMask = -1;
	public bool useMouse = true;
	public bool useTouch = true;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>
	/// Finds the object that takes events at the screen point: an enabled widget with an enabled
	/// collider, on a layer an active camera sends events to, whose rectangle holds the point. Of
	/// several, the one with the highest depth wins. It becomes hoveredObject.
	/// </summary>
	public static bool Raycast(Vector3 inPos)
	{
		hoveredObject = null;
		int bestDepth = int.MinValue;
		foreach (UIWidget w in Object.FindObjectsOfType<UIWidget>())
		{
			Collider col = w.GetComponent<Collider>();
			if (col == null || !col.enabled || !w.enabled || !IsListening(w.gameObject.layer))
				continue;
			Vector3 local = w.transform.InverseTransformPoint(inPos);
			if (Mathf.Abs(local.x) > w.width * 0.5f || Mathf.Abs(local.y) > w.height * 0.5f)
				continue;
			if (w.depth > bestDepth)
			{
				bestDepth = w.depth;
				hoveredObject = w.gameObject;
				lastHit.point = inPos;
			}
		}
		return hoveredObject != null;
	}

	static bool IsListening(int layer)
	{
		foreach (UICamera cam in list)
		{
			int mask = cam.eventReceiverMask;
			if (cam.isActiveAndEnabled && (mask & (1 << layer)) != 0)
				return true;
		}
		return false;
	}
}
