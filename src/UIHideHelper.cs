using UnityEngine;

/// <summary>
/// A HUD element that UIHideHelperManager can hide and show again, with or without an animation.
/// NeedRemove marks it for removal from the manager's list.
/// </summary>
public abstract class UIHideHelper : MonoBehaviour
{
	[System.NonSerialized]
	public bool NeedRemove;

	public abstract void Hide();

	public abstract void Show();

	public abstract void QuickHide();

	public abstract void QuickShow();
}
