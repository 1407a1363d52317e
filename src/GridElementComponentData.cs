/// <summary>
/// One row of a table for GridElementComponent: its cell texts and the width the row fills.
/// </summary>
public class GridElementComponentData
{
	public string[] values;
	public int totalWidth;

	public GridElementComponentData(string[] values, int totalWidth)
	{
		this.values = values;
		this.totalWidth = totalWidth;
	}
}
