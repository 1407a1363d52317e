/*
 * Value type holding a string Type and a long GroupId.
 */
using System;

public struct RoomMonsterGroup
{
	public string Type;
	public long GroupId;
}
