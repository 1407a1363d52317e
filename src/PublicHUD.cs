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

	/// <summary>The anniversary sale's entry, shown while the sale runs.</summary>
	public GameObject IAPAnniversary;

	/// <summary>The talent skills' mini panel; its detail panel hides it when it opens the talent tree.</summary>
	public TalentMiniDlg talentMiniDlg;

	/// <summary>The HUD parts of each location, indexed by GAME_LOCATION; SwitchToPart shows one.</summary>
	public GameObject[] locationParts;

	void Start()
	{
		mGroupQuestBtn.Init();
		Oscillator.Instance.secondEvent += OnSecondEvent;
		OnSecondEvent(0);
	}

	void OnDestroy()
	{
		if (Oscillator.IsAvailable)
			Oscillator.Instance.secondEvent -= OnSecondEvent;
	}

	void OnSecondEvent(int time)
	{
		NGUITools.SetActive(IAPAnniversary, AnniversaryIapPayload.Instance.ShouldShowAnnvIap);
	}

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

	/// <summary>The pit part's ranking button: the pit's live score ranking.</summary>
	public void OnPitRankPressed()
	{
		OperationTrace.TraceClick(ClickArea.PitRank);
		UI.UIManager.inst.OpenPopup("Pit/PitExploreScoreRankPopup", null);
	}

	/// <summary>The pit part's home button: asks before the player leaves the pit.</summary>
	public void OnPitGoBackPressed()
	{
		OperationTrace.TraceClick(ClickArea.PitGoBack);
		PitExplorePayload.Instance.LeavePitExplore();
	}

	/// <summary>The kingdom part's search button: the monsters near the player's city.</summary>
	public void OnQuickSearchPressed()
	{
		OperationTrace.TraceClick(ClickArea.QuickSearchMonster);
		UI.UIManager.inst.OpenPopup("QuickSearchPopup", null);
	}

	/// <summary>
	/// The HUD's activity button: opens the activity screen.
	/// </summary>
	public void OnActivityBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.ActivityCenter);
		UI.UIManager.inst.OpenDlg("Activity/ActivityMainDlg", null, true, true, true);
	}

	/// <summary>The group quest button: opens the quest group's popup.</summary>
	public void OnGroupQuestBtnPressed()
	{
		OperationTrace.TraceClick(ClickArea.GroupQuest);
		UI.UIManager.inst.OpenPopup("GroupQuestPopup", new GroupQuestPopup.Parameter());
	}

	/// <summary>The lucky archer's entry: opens its board, or the group choice once a round is over.</summary>
	public void OnMarksmanBtnPressed()
	{
		OperationTrace.TraceClick(ClickArea.FirstMarksmanOutSide);
		MarksmanPayload.Instance.ShowFirstMarksmanScene();
	}

	/// <summary>The anniversary sale's entry: opens the sale once its data is fetched.</summary>
	public void OnAnniversaryIapPressed()
	{
		OperationTrace.TraceClick(ClickArea.IAPAnniversary);
		AnniversaryIapPayload.Instance.RequestServerData((bool ret, object data) =>
		{
			if (ret)
				UI.UIManager.inst.OpenDlg("Anniversary/AnniversaryIapMainDlg", null, true, true, true);
		});
	}

	/// <summary>The portrait: opens the player's own profile.</summary>
	public void OnPlayerInfoBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.PlayerInformation);
		UI.UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlg", null);
	}

	public void OnMailBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.Mail);
		UI.UIManager.inst.OpenDlg("Mail/MailMainDlg", null, true, true, true);
	}

	/// <summary>Opens the player's alliance, or the alliance list to join one.</summary>
	public void OnAllianceBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.Alliance);
		if (PlayerData.inst.allianceId > 0)
		{
			UI.UIManager.inst.OpenDlg("Alliance/AllianceDlg", null, true, true, true);
		}
		else
		{
			UI.UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg", null, true, true, true);
		}
	}

	public void OnQuestBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.Quest);
		UI.UIManager.inst.OpenDlg("QuestDlg", null, true, true, true);
	}

	public void OnTalentBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.Talent);
		UI.UIManager.inst.OpenDlg("Talent/TalentTreeDlg", null, true, true, true);
	}

	public void OnVipBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.Vip);
		UI.UIManager.inst.OpenDlg("VIP/VipBaseDlg", null, true, true, true);
	}

	public void OnIAPStoreBtPressed()
	{
		OperationTrace.TraceClick(ClickArea.IAPStore);
		Utils.ShowIAPStore();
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
