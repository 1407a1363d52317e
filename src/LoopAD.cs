using System;
using UnityEngine;

/// <summary>
/// A rotating banner: it shows the entries minIndex to maxIndex one after another in its item,
/// moving on every interval seconds and starting over after the last. Whenever an entry comes in,
/// OnItemInHandler gets the item and the entry's index to fill it. With maxIndex below minIndex
/// (no entries) it shows nothing.
/// </summary>
public class LoopAD : MonoBehaviour
{
	public GameObject item;
	public float interval = 5f;

	public int minIndex;
	public int maxIndex;

	public event Action<GameObject, int> OnItemInHandler;

	private int _current;
	private float _elapsed;
	private bool _playing;

	public void StartPlay()
	{
		if (maxIndex < minIndex)
			return;
		_playing = true;
		ShowIndex(minIndex);
	}

	public void Stop()
	{
		_playing = false;
		_elapsed = 0f;
	}

	/// <summary>
	/// Shows the entry at once and counts the interval from now; an index outside the entries is
	/// ignored.
	/// </summary>
	public void SetSelected(int index)
	{
		if (index < minIndex || index > maxIndex)
			return;
		ShowIndex(index);
	}

	private void ShowIndex(int index)
	{
		_current = index;
		_elapsed = 0f;
		if (OnItemInHandler != null)
			OnItemInHandler(item, _current);
	}

	private void Update()
	{
		if (!_playing || maxIndex <= minIndex)
			return;
		_elapsed += Time.deltaTime;
		if (_elapsed >= interval)
			ShowIndex(_current >= maxIndex ? minIndex : _current + 1);
	}
}
