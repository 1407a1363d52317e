using System.Collections.Generic;

/// <summary>
/// Makes ids for objects the client creates itself. They are negative, so they never meet the
/// server's ids, and each kind counts on its own: the first ITEM id is -1, the next -2, and so on.
/// </summary>
public static class ClientIdCreater
{
	public enum IdType
	{
		ITEM
	}

	private static Dictionary<IdType, long> _lastIds = new Dictionary<IdType, long>();

	public static long CreateLongId(IdType type)
	{
		long last;
		_lastIds.TryGetValue(type, out last);
		last--;
		_lastIds[type] = last;
		return last;
	}
}
