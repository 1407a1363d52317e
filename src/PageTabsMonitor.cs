using System;
using UnityEngine;

/// <summary>
/// A row of page tabs of which one is selected. A click on a tab selects it and tells
/// onTabSelected its index; the selected tab's toggle (if it has one) is on, the others off.
/// ShowButton shows only the first tabs, e.g. the resource kinds a player has unlocked.
/// </summary>
public class PageTabsMonitor : MonoBehaviour
{
	public GameObject[] tabs;
	public Action<int> onTabSelected;

	public int selection { get; private set; }

	void Awake()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			int index = i;
			UIEventListener.Get(tabs[i]).onClick += go => SetCurrentTab(index);
		}
	}

	public void SetCurrentTab(int index)
	{
		selection = index;
		for (int i = 0; i < tabs.Length; i++)
		{
			UIToggle toggle = tabs[i].GetComponent<UIToggle>();
			if (toggle != null)
				toggle.value = i == index;
		}
		if (onTabSelected != null)
			onTabSelected(index);
	}

	/// <summary>Shows the first count tabs and hides the rest.</summary>
	public void ShowButton(int count)
	{
		for (int i = 0; i < tabs.Length; i++)
			tabs[i].SetActive(i < count);
	}
}
