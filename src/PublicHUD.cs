using System;
using UnityEngine;

/// <summary>
/// The HUD over the city and the world map. Hiding it moves its parts off the screen; the object
/// itself stays active, so IsShow tells whether it is on screen.
/// </summary>
public class PublicHUD : MonoBehaviour
{
	private bool _isShow = true;

	public bool IsShow
	{
		get { return _isShow; }
	}

	public void ShowHUD()
	{
		SetShow(true);
	}

	public void HideHUD()
	{
		SetShow(false);
	}

	private void SetShow(bool show)
	{
		if (_isShow == show)
		{
			return;
		}
		_isShow = show;
		Action<bool> handler = UI.UIManager.inst.onPublicHudStateChange;
		if (handler != null)
		{
			handler(show);
		}
	}
}
