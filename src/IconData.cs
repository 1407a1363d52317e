/// <summary>
/// What an Icon shows: the texture path, the lines of text for its labels (by position), and the
/// value its click handlers read back (Data, usually an item id).
/// A portrait icon also carries the player's custom icon and lord title.
/// </summary>
public class IconData : IComponentData
{
	public string image;
	public string[] contents;
	public object Data;
	public string customIcon;
	public int lordTitle;

	public IconData()
	{
	}

	public IconData(string image, params string[] contents)
	{
		this.image = image;
		this.contents = contents;
	}

	public IconData(string image, string customIcon, int lordTitle, string[] contents)
	{
		this.image = image;
		this.customIcon = customIcon;
		this.lordTitle = lordTitle;
		this.contents = contents;
	}
}
