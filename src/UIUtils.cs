using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Empties layout containers: the children are taken out at once (so a Reposition right after
/// no longer sees them) and destroyed.
/// </summary>
public static class UIUtils
{
	public static void CleanGrid(UIGrid grid)
	{
		DestroyChildren(grid.transform);
	}

	public static void ClearTable(UITable table)
	{
		DestroyChildren(table.transform);
	}

	static void DestroyChildren(Transform parent)
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in parent)
			children.Add(child);
		foreach (Transform child in children)
		{
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
