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

	/// <summary>The spinner shown while the world map loads a kingdom block.</summary>
	public GameObject KingdomSpin;

	/// <summary>The group quest button; its tip shows the quest a group row leads to.</summary>
	public GroupQuestBtn mGroupQuestBtn;

	/// <summary>The talent skills' mini panel; its detail panel hides it when it opens the talent tree.</summary>
	public TalentMiniDlg talentMiniDlg;

	/// <summary>The HUD parts of each location, indexed by GAME_LOCATION; SwitchToPart shows one.</summary>
	public GameObject[] locationParts;

	/// <summary>Shows the HUD part of the location and hides the parts of the others.</summary>
	public void SwitchToPart(GAME_LOCATION location)
	{
		for (int i = 0; i < locationParts.Length; i++)
		{
			if (locationParts[i] != null)
				locationParts[i].SetActive(i == (int)location);
		}
	}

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

	/// <summary>The city part's world map button: leaves the city for the world map.</summary>
	public void OnSwichToKingdomMapPressed()
	{
		OperationTrace.TraceClick(ClickArea.SwichToKingdomMap);
		CitadelSystem.inst.OnLoadWorldMap();
	}

	/// <summary>The kingdom part's city button: leaves the world map for the city.</summary>
	public void OnSwichToCityPressed()
	{
		OperationTrace.TraceClick(ClickArea.SwichToCity);
		PVPSystem.Instance.Controller.ShowCity();
	}

	/// <summary>
	/// The HUD's activity button: opens the activity screen.
	/// </summary>
	public void OnActivityBtPressed()
	{
		UI.UIManager.inst.OpenDlg("Activity/ActivityMainDlg", null, true, true, true);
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
