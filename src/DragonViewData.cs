/// <summary>
/// Which dragon model a DragonView shows (see DragonUtils.GetDragonViewData).
/// </summary>
public class DragonViewData
{
	public int level;
	public int tendency;
	public bool isPhantom;

	/// <summary>
	/// The prefab of the model: by tendency and level, the phantom dragon's own.
	/// </summary>
	public string AssetPath
	{
		get
		{
			if (isPhantom)
				return "Prefab/Dragon/dragon_phantom_" + level;
			return "Prefab/Dragon/dragon_" + tendency + "_" + level;
		}
	}
}
