using DB;

/// <summary>
/// Helpers for showing the player's dragon.
/// </summary>
public static class DragonUtils
{
	/// <summary>
	/// The model of the dragon: at the given level, or at its own level when level is 0; the
	/// phantom dragon's model with isPhantom.
	/// </summary>
	public static DragonViewData GetDragonViewData(DragonData dragonData, int level = 0, bool isPhantom = false)
	{
		DragonViewData data = new DragonViewData();
		data.level = level > 0 ? level : dragonData.Level;
		data.tendency = (int)dragonData.tendency;
		data.isPhantom = isPhantom;
		return data;
	}
}
