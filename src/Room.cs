using System.Collections.Generic;

/// <summary>
/// One room of the dragon knight's dungeon floor: its event, the chests and monster groups it
/// holds and, for a PVP or arena event, the player met there.
/// </summary>
public class Room
{
	public long roomId;
	public RoomEventType eventType;
	public List<RoomChest> chests = new List<RoomChest>();
	public List<RoomMonsterGroup> monsters = new List<RoomMonsterGroup>();
	/// <summary>The uid of the player met in the room; 0 when there is none.</summary>
	public long playerUid;
	/// <summary>Set once the room's event has been dealt with.</summary>
	public bool eventCompleted;

	public Room(long roomId, RoomEventType eventType)
	{
		this.roomId = roomId;
		this.eventType = eventType;
	}

	/// <summary>The chests have been opened: none is left in the room.</summary>
	public void ClearAllChest()
	{
		chests.Clear();
	}

	public bool ContainsMonsters()
	{
		return monsters.Count > 0;
	}

	public bool ContainsPlayer()
	{
		return playerUid != 0;
	}
}
