/// <summary>
/// The stronghold's overview of the city's buildings; BuildingLevelInfo is one of its rows.
/// </summary>
public class StrongholdInfoDlg : UI.Dialog
{
	/// <summary>A building type of the city and the highest level it has (mName is a text key).</summary>
	public class BuildingLevelInfo
	{
		public string mName;
		public int mLevel;

		public BuildingLevelInfo(string name, int level)
		{
			mName = name;
			mLevel = level;
		}
	}
}
