// Stand-in for the NGUI toolkit's UIGrid: places its children in cells on Reposition, and again on the
// next frame when repositionNow is set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIGrid, which lays its children out in Start, this one places them only when
/// Reposition runs, so a grid left alone keeps the positions it was built with.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public bool repositionNow;
	public Sorting sorting = Sorting.None;
	/// <summary>Orders the children when sorting is Custom.</summary>
	public System.Comparison<Transform> onCustomSort;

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
		int x = 0, y = 0;
		List<Transform> children = GetChildList();
		if (sorting == Sorting.Alphabetic)
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal)
			children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical)
			children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null)
			children.Sort(onCustomSort);
		foreach (Transform t in children)
		{
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z)
				: new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null)
			onReposition();
	}
}
