// Stand-in for the NGUI toolkit's UITable: places its children in rows and columns on Reposition, each
// cell as large as its child's widget, and again on the next frame when repositionNow is set.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	/// <summary>Cells per row before a new row starts; 0 keeps every child in one row.</summary>
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public bool repositionNow;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
		{
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		}
		return list;
	}

	protected virtual void Update()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(children.Count, 1);
		int rows = (children.Count + cols - 1) / cols;
		float[] widths = new float[cols];
		float[] heights = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			Vector2 size = SizeOf(children[i]);
			widths[i % cols] = Mathf.Max(widths[i % cols], size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], size.y);
		}
		for (int i = 0; i < children.Count; i++)
		{
			float x = padding.x, y = padding.y;
			for (int c = 0; c < i % cols; c++)
				x += widths[c] + padding.x * 2f;
			for (int r = 0; r < i / cols; r++)
				y += heights[r] + padding.y * 2f;
			children[i].localPosition = new Vector3(x, -y, children[i].localPosition.z);
		}
		if (onReposition != null)
			onReposition();
	}

	static Vector2 SizeOf(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		return w == null ? Vector2.zero : new Vector2(w.width, w.height);
	}
}
