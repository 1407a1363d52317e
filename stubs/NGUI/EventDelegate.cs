// Stand-in for the NGUI toolkit's EventDelegate: a callback that widgets keep in lists and call.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	/// <summary>Calls the target's method of that name, public or not, taking no argument.</summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		MethodInfo method = target.GetType().GetMethod(methodName,
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), target, method);
	}

	public void Execute()
	{
		if (mCallback != null)
			mCallback();
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
			del.Execute();
	}

	/// <summary>Appends the callback to the list unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return null;
		foreach (EventDelegate del in list)
		{
			if (del.mCallback == callback)
				return del;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Takes the callback out of the list; false when the list did not hold it.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
