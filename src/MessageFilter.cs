using System.Collections.Generic;

/// <summary>
/// Lets each pushed message through once: a message is known by its sender and the sender's message
/// id, and one that comes again (pushed twice, or again after a reconnect) is held back. Remembers
/// the most recent messages only.
/// </summary>
public static class MessageFilter
{
	private const int CAPACITY = 512;

	private static readonly HashSet<KeyValuePair<long, long>> _seen = new HashSet<KeyValuePair<long, long>>();
	private static readonly Queue<KeyValuePair<long, long>> _order = new Queue<KeyValuePair<long, long>>();

	public static bool CanDispatch(long from, long mid)
	{
		KeyValuePair<long, long> key = new KeyValuePair<long, long>(from, mid);
		if (!_seen.Add(key))
		{
			return false;
		}
		_order.Enqueue(key);
		if (_order.Count > CAPACITY)
		{
			_seen.Remove(_order.Dequeue());
		}
		return true;
	}
}
