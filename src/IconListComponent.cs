using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an IconListComponentData: one copy of the template icon per IconData, laid out by the
/// grid. Feeding new data replaces the icons; Dispose removes them.
/// </summary>
public class IconListComponent : ComponentRenderBase
{
	public Icon template;
	public UIGrid grid;

	protected List<Icon> icons = new List<Icon>();

	public override void Init()
	{
		ClearIcons();
		IconListComponentData listData = data as IconListComponentData;
		if (listData == null || listData.iconDatas == null)
			return;
		if (template != null)
			template.gameObject.SetActive(false);
		for (int i = 0; i < listData.iconDatas.Count; i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
			go.SetActive(true);
			Icon icon = go.GetComponent<Icon>();
			icon.FeedData(listData.iconDatas[i]);
			icons.Add(icon);
		}
		grid.Reposition();
	}

	public override void Dispose()
	{
		ClearIcons();
		base.Dispose();
	}

	void ClearIcons()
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
