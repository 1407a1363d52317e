using System.Collections.Generic;

/// <summary>The icons an IconListComponent shows, in order.</summary>
public class IconListComponentData : IComponentData
{
	public List<IconData> iconDatas;

	public IconListComponentData(List<IconData> iconDatas)
	{
		this.iconDatas = iconDatas;
	}
}
