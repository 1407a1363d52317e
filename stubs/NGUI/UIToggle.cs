// Stand-in for the NGUI toolkit's UIToggle: a check box or, with a group number, one option of a
// group of which one at a time is on. Clicking it switches it; a change calls its onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	/// <summary>The toggle whose onChange list is running.</summary>
	public static UIToggle current;

	/// <summary>Toggles sharing a non-zero group are options: switching one on switches the others off.</summary>
	public int group;
	public bool startsActive;
	/// <summary>Whether the last option of a group may be switched off.</summary>
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
				startsActive = value;
			else if (group == 0 || value || optionCanBeNone)
				Set(value);
		}
	}

	/// <summary>The toggle of the group that is on, or null.</summary>
	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle toggle in list)
		{
			if (toggle != null && toggle.group == group && toggle.mIsActive)
				return toggle;
		}
		return null;
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		if (!mStarted)
		{
			mIsActive = !startsActive;
			mStarted = true;
			Set(startsActive);
		}
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}

	/// <summary>Switches the toggle, and the others of its group off when it goes on, calling onChange.</summary>
	public void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state)
			return;
		if (group != 0 && state)
		{
			foreach (UIToggle toggle in list.ToArray())
			{
				if (toggle != this && toggle.group == group)
					toggle.Set(false);
			}
		}
		mIsActive = state;
		if (current == null)
		{
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}
