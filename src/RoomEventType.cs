//基地的房间事件类型
public enum RoomEventType
{
	/// <summary>
	/// Explicit codes run from 0 here to 6 at RaidChestEvent; EmptyEvent is the zero default.
	/// </summary>
	EmptyEvent = 0,
	BattleEvent = 1,
	OpenChestEvent = 2,
	BuffEvent = 3,
	PVPEvent = 4,
	ArenaEvent = 5,
    RaidChestEvent = 6,
	
	
}
