// Stand-in for the NGUI toolkit's BetterList: a list over a growing array that keeps its buffer on Clear.
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i)
			yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			AllocateMore();
		buffer[size++] = item;
	}

	public void Clear()
	{
		size = 0;
	}

	void AllocateMore()
	{
		T[] newList = buffer != null ? new T[Mathf.Max(buffer.Length << 1, 32)] : new T[32];
		if (buffer != null && size > 0)
			buffer.CopyTo(newList, 0);
		buffer = newList;
	}
}
