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

	/// <summary>The building move mode's hint panel and its pages, one for each step of the move.</summary>
	public GameObject buildingMovePanel;
	public GameObject[] buildingMoveSteps;

	/// <summary>Shows the move hint of the step (1: pick a building, 2: pick where it goes).</summary>
	public void ShowBuildingMovePanel(int step)
	{
		buildingMovePanel.SetActive(true);
		for (int i = 0; i < buildingMoveSteps.Length; i++)
		{
			buildingMoveSteps[i].SetActive(i == step - 1);
		}
	}

	public void HideBuildingMovePanel()
	{
		buildingMovePanel.SetActive(false);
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
