using UnityEngine;

/// <summary>
/// A table row: one label per cell, copied from labelTemplate into grid, the cells sharing the
/// row's width equally. The grid's cellHeight becomes the tallest cell, so callers can line rows up.
/// </summary>
public class GridElementComponent : MonoBehaviour
{
	public UIGrid grid;
	public UILabel labelTemplate;

	public void FeedData(GridElementComponentData data)
	{
		// Cells of an earlier FeedData are replaced.
		for (int i = grid.transform.childCount - 1; i >= 0; i--)
		{
			Transform child = grid.transform.GetChild(i);
			if (child.gameObject != labelTemplate.gameObject)
			{
				child.parent = null;
				Object.Destroy(child.gameObject);
			}
		}
		labelTemplate.gameObject.SetActive(false);
		int cellWidth = data.values.Length == 0 ? data.totalWidth : data.totalWidth / data.values.Length;
		float cellHeight = labelTemplate.height;
		for (int i = 0; i < data.values.Length; i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, labelTemplate.gameObject);
			go.SetActive(true);
			UILabel label = go.GetComponent<UILabel>();
			label.width = cellWidth;
			label.text = data.values[i];
			cellHeight = Mathf.Max(cellHeight, label.height);
		}
		grid.cellWidth = cellWidth;
		grid.cellHeight = cellHeight;
		grid.Reposition();
	}
}
