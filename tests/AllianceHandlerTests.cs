/*
 * Exercises alliance buttons reached by taps from the HUD, checking the screens that open and the
 * calls recorded by the running game. Tap, Type, WaitFor and RunFramesUntil come from RunningGame
 * through the static import. KnightSiege gets the fallen knight's siege running and starts it only
 * if no earlier test has, so tests that need rallies or war details can run in any order. Tests
 * that clear the player's alliance id restore it in a finally block. The tests end by closing
 * dialogs or returning to the city through other test classes' helpers.
 */
using System;
using System.Linq;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;
using Object = UnityEngine.Object;

/// <summary>
/// The alliance's buttons that the screens' placeholders wire, reached by taps from the public HUD.
/// </summary>
[Collection("Running game")]
public class AllianceHandlerTests
{
	readonly RunningGame game;

	public AllianceHandlerTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>The fallen knight's screen, its siege started (started first if it has not been).</summary>
	static ActivityFallenKnightDlg KnightSiege(Action beforeStart = null)
	{
		Tap("ActivityBtn");
		Tap("Event_Knight");
		ActivityFallenKnightDlg dlg = WaitFor<ActivityFallenKnightDlg>();
		// The wait ends once either panel is visible. The ongoing panel means a previous test
		// already started the siege.
		Assert.True(RunFramesUntil(() => dlg.OnGoingPanel.activeInHierarchy || dlg.AbleToStartR4.activeInHierarchy, 10));
		if (!dlg.OnGoingPanel.activeInHierarchy)
		{
			if (beforeStart != null)
				beforeStart();
			Tap("BeginBtn");
			Tap("ConfirmBtn");
		}
		Assert.True(RunFramesUntil(() => dlg.OnGoingPanel.activeInHierarchy, 10));
		return dlg;
	}

	[Fact]
	public void TheTradeDialogsMembersTabOpensAndClosesARank()
	{
		Tap("AllianceBtn");
		Tap("tradeButton");
		Tap("mMembersTab");
		Tap("mMembersCompressed");
		Assert.Equal("Lord1002", WaitFor<AllianceMemberHeaderExpanded>().GetComponentInChildren<AllianceHighLordPanel>().mPlayerName.text);
		Tap("mCollapseBtn");
		// Both conditions must hold: the expanded header is gone and the compressed members row is
		// back.
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<AllianceMemberHeaderExpanded>() == null && GameObject.Find("mMembersCompressed") != null, 10));
		AllianceMailTypingAndButtonTests.CloseAll();
	}

	[Fact]
	public void TheTradeDialogOfAPlayerWhoseAllianceIsGoneOffersTheJoinList()
	{
		Tap("AllianceBtn");
		WaitFor<AllianceDlg>();
		UserData user = DBManager.inst.DB_User.Get(PlayerData.inst.uid);
		long alliance = user.allianceId;
		// Zeroing the cached user's alliance id makes the trade dialog act as for a player without
		// an alliance. The finally block restores the id even if an assertion fails, because later
		// tests need the alliance.
		user.allianceId = 0;
		try
		{
			Tap("tradeButton");
			Tap("mJoinBtn");
			WaitFor<AllianceJoinDlg>();
		}
		finally
		{
			user.allianceId = alliance;
			AllianceMailTypingAndButtonTests.CloseAll();
		}
	}

	[Fact]
	public void TheHospitalIsDemolishedOnceConfirmed()
	{
		Tap("AllianceBtn");
		Tap("buildingsTab");
		Tap("AllianceHospital");
		WaitFor<AllianceHospitalDetailDialog>();
		Tap("m_Demolish");
		Tap("leftButton");
		Assert.True(game.Sent("Map:takeBackAllianceBuilding"));
		JToken sent = game.Calls("Map:takeBackAllianceBuilding").Last()["params"];
		// The k, x and y values of the latest takeback call are read as longs and compared
		// together with the expected building position.
		Assert.Equal(new long[] { 1, 102, 112 }, new[] { (long)sent["k"], (long)sent["x"], (long)sent["y"] });
		AllianceHubTests.BackToCity();
	}

	[Fact]
	public void WithoutAnAllianceTheAlliancesDetailWritesToItsLeader()
	{
		UserData user = DBManager.inst.DB_User.Get(PlayerData.inst.uid);
		long alliance = user.allianceId;
		user.allianceId = 0;
		try
		{
			Tap("AllianceBtn");
			WaitFor<AllianceJoinDlg>();
			UIManager.inst.CloseAllPopup();
			Tap("m_AllianceItemPrefab");
			AllianceJoinAndApplyDialog detail = WaitFor<AllianceJoinAndApplyDialog>();
			Tap("m_ContactLeaderButton");
			// The composer opened by the contact button must be addressed to the leader name shown
			// on the alliance detail.
			Assert.Equal(detail.m_LeaderName.text, WaitFor<MailComposeDlg>().m_RecipientInput.value);
		}
		finally
		{
			user.allianceId = alliance;
			AllianceMailTypingAndButtonTests.CloseAll();
		}
	}

	[Fact]
	public void TheWarLogsUpdateAsksForTheNextLogs()
	{
		// The count is taken before opening the log, so war log loads from earlier tests are not
		// counted.
		int asked = game.Calls("Alliance:loadAllianceWarLog").Length;
		Tap("AllianceBtn");
		Tap("warLogButton");
		Assert.True(RunFramesUntil(() => game.Calls("Alliance:loadAllianceWarLog").Length > asked, 10));
		Tap("BT_Update");
		// asked + 1 requires at least two new loads: one when the log opens and one more after
		// BT_Update.
		Assert.True(RunFramesUntil(() => game.Calls("Alliance:loadAllianceWarLog").Length > asked + 1, 10));
		AllianceMailTypingAndButtonTests.CloseAll();
	}

	[Fact]
	public void ARallyOnAMemberTakesAReinforcementAndARallyOfTheAllianceAJoiningMarch()
	{
		// Each rally row repeats the route from the siege into the war list. The defence rally on
		// a member offers reinforce, while the boss rally offers join once its content is
		// unlocked, and the two march targets differ.
		foreach (string row in new[] { "cityRallyDefense", "bossRallyAttack" })
		{
			KnightSiege();
			Tap("BattleDetailsBtn");
			Tap("warToggle");
			Tap(row);
			if (row == "cityRallyDefense")
			{
				Tap("reinforceBt");
				Assert.Equal("K:1 X:100 Y:100", WaitFor<MarchAllocDlg>().labelTarget.text);
			}
			else
			{
				Tap("unlockContent");
				Tap("joinBt");
				Assert.Equal("K:1 X:110 Y:104", WaitFor<MarchAllocDlg>().labelTarget.text);
			}
			AllianceMailTypingAndButtonTests.CloseAll();
		}
	}

	[Fact]
	public void TheFallenKnightsDifficultyStaysAtLeastOneAndItsLocationShowsOnTheMap()
	{
		KnightSiege(() =>
		{
			// After one increase and one decrease the level reads 1, and a further decrease leaves
			// it at 1.
			UILabel level = Object.FindObjectOfType<ActivityFallenKnightDlg>().DifficultyLevelLabel;
			Tap("IncreaseBtn");
			Tap("DecreaseBtn");
			Assert.Equal("1", level.text);
			Tap("DecreaseBtn");
			Assert.Equal("1", level.text);
		});
		Tap("LocationBtn");
		// The location button leaves the city for the world map, which is seen here as the game
		// mode turning to PVPMode.
		Assert.True(RunFramesUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode, 10));
		AllianceHubTests.BackToCity();
	}

	[Fact]
	public void TheWarRankingsGotoAndTheFightsEnterAskWhereToEnterTheOtherKingdomAndRefuseWhileTheMarchesAreOut()
	{
		Tap("AllianceBtn");
		Tap("warRankButton");
		// Exactly two rank rows must be visible, and exactly one of them may show its goto button.
		Assert.True(RunFramesUntil(() => Object.FindObjectsOfType<AllianceWarRankItem>().Count(r => r.gameObject.activeInHierarchy) == 2, 10));
		Assert.Single(Object.FindObjectsOfType<AllianceWarRankItem>().Where(r => r.gameObject.activeInHierarchy && r.transform.Find("_buttonGoto").gameObject.activeSelf));
		AsksWhereToEnter("_buttonGoto");
		AllianceMailTypingAndButtonTests.CloseAll();
		Tap("ActivityBtn");
		Tap("Event_AlianceWar");
		Tap("itemPrefab(Clone)");
		AsksWhereToEnter("enterBtn");
		AllianceMailTypingAndButtonTests.CloseAll();
	}

	/// <summary>Taps the button, which asks where to enter the other alliance's kingdom; the player's marches are out in the kingdom.</summary>
	void AsksWhereToEnter(string button)
	{
		// The count is taken before the tap, so Skip(asked).Single() below requires exactly one
		// new invade-position call.
		int asked = game.Calls("AC:getPositionForInvade").Length;
		// An empty toast is shown first, so the label match below can only come from text set by
		// this tap.
		UIManager.inst.toast.Show(string.Empty, null, 0f, true);
		Tap(button);
		string toast = I2.Loc.ScriptLocalization.Get("toast_alliance_warfare_troops_kingdom", true);
		Assert.True(RunFramesUntil(() => UIManager.inst.toast.label.text == toast, 5), button);
		Assert.Equal(202, (long)game.Calls("AC:getPositionForInvade").Skip(asked).Single()["params"]["opp_alliance_id"]);
	}

	[Fact]
	public void TheAllianceEventsHowToGetPointsTakesItsTap()
	{
		Tap("ActivityBtn");
		Tap("Event_AllianceActivity");
		AllianceActivityDetailDlg dlg = WaitFor<AllianceActivityDetailDlg>();
		Tap("HowToGetPointsBtn");
		// Tapping the points help must leave the detail dialog active.
		Assert.True(dlg.gameObject.activeInHierarchy);
		AllianceMailTypingAndButtonTests.CloseAll();
	}

	[Fact]
	public void ThePlayersRallyThatHasSetOutIsCalledBack()
	{
		KnightSiege();
		Tap("BattleDetailsBtn");
		Tap("warToggle");
		Tap("cityRallyAttack");
		// For the player's own rally the detail hides the disband button, and callbackBt is the
		// way to call it back.
		Assert.False(WaitFor<AllianceRallyDetailPopUp>().rallyInfo.disband.gameObject.activeSelf);
		Tap("callbackBt");
		Assert.True(game.Sent("rally:recall"));
		Assert.Equal(802, (long)game.Calls("rally:recall").Last()["params"]["rally_id"]);
		// A successful recall closes the rally detail popup.
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<AllianceRallyDetailPopUp>() == null, 10));
		AllianceMailTypingAndButtonTests.CloseAll();
	}
}
