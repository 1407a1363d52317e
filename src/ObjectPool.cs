using System.Collections.Generic;

/// <summary>
/// Keeps released objects for reuse: Allocate hands out a kept one, or a new one when none is kept.
/// </summary>
public class ObjectPool<T> where T : new()
{
	private readonly Stack<T> _free = new Stack<T>();

	public T Allocate()
	{
		return _free.Count > 0 ? _free.Pop() : new T();
	}

	public void Release(T obj)
	{
		_free.Push(obj);
	}
}
