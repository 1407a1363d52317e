using DB;

/// <summary>
/// Helpers about the player's own dragon knight.
/// </summary>
public static class DragonKnightUtils
{
	/// <summary>
	/// How many active skill slots the knight has open: the base count from the game settings plus
	/// the knight's bonuses. Without a knight none are open.
	/// </summary>
	public static int GetActiveSkillSlotCount()
	{
		DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0L);
		if (data == null)
			return 0;
		int baseCount = (int)ConfigManager.inst.DB_GameConfig.GetLongValue("dragon_knight_active_skill_slot", 1);
		return data.GetFinalData("prop_dragon_knight_active_skill_slot_base_value", baseCount, "calc_dragon_knight_active_skill_slot");
	}

	/// <summary>
	/// The deepest dungeon floor the knight has reached; floors up to it can be raided.
	/// </summary>
	public static long MaxRaidLevel
	{
		get
		{
			DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0L);
			return data == null ? 0 : data.MaxDungeonLevel;
		}
	}
}
