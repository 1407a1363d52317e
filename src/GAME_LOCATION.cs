/// <summary>
/// Where the player is, for the public HUD's layout: the kingdom map, the Merlin tower's floor or
/// kingdom view, the city, or the pit.
/// </summary>
public enum GAME_LOCATION
{
	KINGDOM,
	MERLIN_TOWER_FLOOR,
	MERLIN_TOWER_KINGDOM,
	CITY,
	PIT
}
