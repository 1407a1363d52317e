/// <summary>
/// Renames the player's dragon knight, opened by the knight rename item.
/// </summary>
public class DragonKnightProfileRenamePopup : RenamePopup
{
	protected override string RenameRequest
	{
		get { return "dragonKnight:rename"; }
	}

	protected override string CurrentName
	{
		get { return PlayerData.inst.dragonKnightData == null ? string.Empty : PlayerData.inst.dragonKnightData.Name; }
	}
}
