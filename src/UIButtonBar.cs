using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tab buttons of which one is selected. A click on a button selects it and tells
/// OnSelectedHandler its index; a button given a lock runs the lock's action instead. The
/// selected button's toggle (if it has one) is on, the others off.
/// </summary>
public class UIButtonBar : MonoBehaviour
{
	public GameObject[] buttons;
	public Action<int> OnSelectedHandler;

	int _selectedIndex = -1;
	readonly Dictionary<int, Action> _locks = new Dictionary<int, Action>();

	void Awake()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			int index = i;
			UIEventListener.Get(buttons[i]).onClick += go => OnButtonClick(index);
		}
	}

	public int SelectedIndex
	{
		get { return _selectedIndex; }
		set
		{
			_selectedIndex = value;
			for (int i = 0; i < buttons.Length; i++)
			{
				UIToggle toggle = buttons[i].GetComponent<UIToggle>();
				if (toggle != null)
					toggle.value = i == value;
			}
			if (OnSelectedHandler != null)
				OnSelectedHandler(value);
		}
	}

	/// <summary>A click on the button at index runs onClick and no longer selects it.</summary>
	public void AddLock(int index, Action onClick)
	{
		_locks[index] = onClick;
	}

	/// <summary>Takes all locks off.</summary>
	public void Clear()
	{
		_locks.Clear();
	}

	void OnButtonClick(int index)
	{
		Action onLocked;
		if (_locks.TryGetValue(index, out onLocked))
		{
			if (onLocked != null)
				onLocked();
			return;
		}
		SelectedIndex = index;
	}
}
