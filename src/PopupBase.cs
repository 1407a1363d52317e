using UnityEngine;

/// <summary>
/// Base of the popups that PopupManager stacks: the manager calls OnShowPopup when it opens one and
/// OnClosePopup before destroying it; Close asks the manager to close this popup.
/// </summary>
public class PopupBase : MonoBehaviour
{
	public virtual void OnShowPopup()
	{
	}

	public virtual void OnClosePopup()
	{
	}

	public void Close()
	{
		PopupManager.Instance.Close(this);
	}
}
