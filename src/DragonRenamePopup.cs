/// <summary>
/// Renames the player's dragon, opened by the dragon rename item.
/// </summary>
public class DragonRenamePopup : RenamePopup
{
	protected override string RenameRequest
	{
		get { return "Dragon:rename"; }
	}

	protected override string CurrentName
	{
		get { return PlayerData.inst.dragonData == null ? string.Empty : PlayerData.inst.dragonData.Name; }
	}
}
