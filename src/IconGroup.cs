using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row or grid of icons: CreateIcon makes one copy of the template per IconData under the grid
/// and lays them out; Dispose takes them all away again.
/// </summary>
public class IconGroup : MonoBehaviour
{
	public Icon template;
	public UIGrid grid;

	protected List<Icon> icons = new List<Icon>();

	public List<Icon> Icons
	{
		get { return icons; }
	}

	public void CreateIcon(List<IconData> datas)
	{
		Dispose();
		if (template != null)
			template.gameObject.SetActive(false);
		for (int i = 0; i < datas.Count; i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
			go.SetActive(true);
			Icon icon = go.GetComponent<Icon>();
			icon.FeedData(datas[i]);
			icons.Add(icon);
		}
		grid.Reposition();
	}

	public void Dispose()
	{
		for (int i = 0; i < icons.Count; i++)
		{
			icons[i].Dispose();
			icons[i].transform.parent = null;
			Destroy(icons[i].gameObject);
		}
		icons.Clear();
	}
}
