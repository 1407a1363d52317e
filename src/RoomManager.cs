using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The rooms of the dragon knight's dungeon run: the room the knight is in, whether its event is
/// still being dealt with, and the search path (the rooms entered since the server last heard of
/// them), which is sent to the server before anything that needs the knight's position there.
/// </summary>
public class RoomManager
{
	private const string SYNC_SEARCH_PATH_ACTION = "dragonKnight:syncSearchPath";

	private readonly List<long> _searchPath = new List<long>();

	private readonly IRoomEventProcessor _fight = new BattleRoomEventProcessor();

	/// <summary>The room the knight is in; null before the first room is entered.</summary>
	public Room CurrentRoom { get; private set; }

	/// <summary>
	/// The knight steps into room: it becomes the current room, joins the search path, and its
	/// event is being dealt with until CurrentRoomEventCompelted (an empty room has nothing to do,
	/// a fight starts).
	/// </summary>
	public void EnterRoom(Room room)
	{
		CurrentRoom = room;
		_searchPath.Add(room.roomId);
		if (room.eventType == RoomEventType.EmptyEvent)
		{
			room.eventCompleted = true;
		}
		else if (room.eventType == RoomEventType.BattleEvent || room.eventType == RoomEventType.PVPEvent || room.eventType == RoomEventType.ArenaEvent)
		{
			_fight.ProcessRoomEvent(room);
		}
	}

	/// <summary>The event of the current room is done.</summary>
	public void CurrentRoomEventCompelted()
	{
		if (CurrentRoom != null)
		{
			CurrentRoom.eventCompleted = true;
		}
	}

	/// <summary>
	/// The event type of the current room while it is still being dealt with; EmptyEvent when
	/// there is no room or its event is done.
	/// </summary>
	public RoomEventType GetCurrentProcessingEventType()
	{
		if (CurrentRoom == null || CurrentRoom.eventCompleted)
		{
			return RoomEventType.EmptyEvent;
		}
		return CurrentRoom.eventType;
	}

	/// <summary>
	/// Sends the rooms entered since the last sync; onSynced runs once the server has them (at
	/// once when there is nothing to send), onFailed when the request fails (the path is kept for
	/// the next try).
	/// </summary>
	public void SyncSearchPathToServer(Action onSynced, Action onFailed)
	{
		if (_searchPath.Count == 0)
		{
			if (onSynced != null)
			{
				onSynced();
			}
			return;
		}
		List<long> sent = new List<long>(_searchPath);
		Hashtable param = new Hashtable();
		param["path"] = new ArrayList(sent);
		RequestManager.inst.SendRequest(SYNC_SEARCH_PATH_ACTION, param, delegate (bool success, object result)
		{
			if (!success)
			{
				if (onFailed != null)
				{
					onFailed();
				}
				return;
			}
			_searchPath.RemoveRange(0, sent.Count);
			if (onSynced != null)
			{
				onSynced();
			}
		});
	}
}
