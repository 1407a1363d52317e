/*
 * Follows the player's route from the HUD's activity button into the activity hub's events and on
 * to their sub-screens, asserting on the data those screens fill in and on the calls the client
 * sent. The helpers share one pattern. Tap waits for a named object and sends it OnClick, and
 * Shown waits for a component type to exist. Soon is RunFramesUntil with a 10-second budget, and
 * Rows counts components under a screen. The tests end with CloseAll (popups first, then the top
 * dialog), so the next test in the "Running game" collection starts again from the HUD.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Running game")]
public class ActivityWayInTests
{
	readonly RunningGame game;

	public ActivityWayInTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>Taps the object once it is on screen, as the player does.</summary>
	static void Tap(string name)
	{
		// The object's name is the assertion message, so a failed wait reports which object never
		// appeared.
		Assert.True(Soon(() => GameObject.Find(name) != null), name);
		GameObject.Find(name).SendMessage("OnClick");
	}

	static T Shown<T>() where T : Object
	{
		T screen = null;
		// The assignment inside the predicate keeps the last lookup. Soon's result is ignored
		// here, so a screen that never appears comes back as null and the caller's assertion or
		// member access fails instead.
		Soon(() => (screen = Object.FindObjectOfType<T>()) != null);
		return screen;
	}

	/// <summary>Whether done comes true within 10 seconds of frames (a list may fill after its reply).</summary>
	static bool Soon(Func<bool> done)
	{
		return RunningGame.RunFramesUntil(done, 10);
	}

	static int Rows<T>(Component screen) where T : Component
	{
		// Unity's GetComponentsInChildren includes the screen itself and, by default, leaves out
		// inactive children, so only shown rows are counted.
		return screen.GetComponentsInChildren<T>().Length;
	}

	/// <summary>Opens the activity hub by the HUD's button and taps the event's row in it.</summary>
	static void OpenEvent(string row)
	{
		Tap("ActivityBtn");
		Assert.NotNull(Shown<ActivityMainDlg>());
		Tap(row);
	}

	static void CloseAll()
	{
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void EachEventOfTheHubOpensItsScreenWithItsData()
	{
		// Each entry pairs a hub row's object name with a check that runs under Soon. The checks
		// look for data that arrives after the screen opens, such as a tab label ending in a
		// score, a filled label, or a list with a fixed row count.
		var events = new[]
		{
			Tuple.Create("Event_TimeLimit", (Func<bool>)(() => Shown<ActivityDetailDlg>().tabLabels[0].text.EndsWith(" 1500"))),
			Tuple.Create("Event_AllianceActivity", (Func<bool>)(() => Shown<AllianceActivityDetailDlg>().tabLabels[4].text.EndsWith(" 1"))),
			Tuple.Create("Event_AllianceBoss", (Func<bool>)(() => Rows<AllianceBossItem>(Shown<AllianceBossListDlg>()) == 1)),
			Tuple.Create("Event_DKArena", (Func<bool>)(() => Shown<DragonKnightArenaDlg>().nextTitleScoreLabel.text != string.Empty)),
			Tuple.Create("Event_AlianceWar", (Func<bool>)(() => Rows<GroupItemRender>(Shown<AllianceWarMainDlg>().stateManager.openedState.GetComponent<AllianceWarFightStartState>().table) == 2)),
			Tuple.Create("Event_Pit", (Func<bool>)(() => Shown<PitExploreDetailsDlg>().transform.Find("SignUpBtn").GetComponentInChildren<UILabel>().text != string.Empty)),
			Tuple.Create("Event_Knight", (Func<bool>)(() => Shown<ActivityFallenKnightDlg>().DifficultyLevelLabel.text == "1")),
			Tuple.Create("Event_KingdomWar", (Func<bool>)(() => Rows<KingdomItemRenderer>(Shown<KingdomWarPopup>().grid) == 2)),
		};
		foreach (var e in events)
		{
			OpenEvent(e.Item1);
			// Item1 doubles as the failure message, which names the event whose screen did not
			// fill.
			Assert.True(Soon(e.Item2), e.Item1);
			// Closing between events brings the HUD back, so the next OpenEvent can find
			// ActivityBtn again.
			CloseAll();
		}

		// The festival's row shows its entrance, whose button opens the kingdom task.
		OpenEvent("Event_Festival_1");
		Tap("EnterBtn");
		Assert.True(Soon(() => Rows<KingdomTaskTargetItem>(Shown<KingdomTaskDlg>()) == 2));
		CloseAll();
	}

	[Fact]
	public void TheTimeLimitEventsRankingTabListsTheRankingAndItsRewards()
	{
		OpenEvent("Event_TimeLimit");
		Tap("Tab_1");
		Tap("RankBtn");
		TimeLimitActivityRankPopup ranking = Shown<TimeLimitActivityRankPopup>();
		Assert.True(Soon(() => Rows<AllianceBossRankingItemRenderer>(ranking.table) == 3));
		// The search checks both the action name and its type parameter, so a ranking request of
		// any other type does not satisfy it.
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "activity:getRankList" && (string)c["params"]["type"] == "round");
		// Only popups are closed here. The event's detail dialog stays open, so ViewAllRewardBtn
		// can be tapped next.
		UIManager.inst.CloseAllPopup();

		Tap("ViewAllRewardBtn");
		TimeLimitAllRewardPopup rewards = Shown<TimeLimitAllRewardPopup>();
		// The expected icon count comes from the config table's stage rank rewards for 2, so it
		// follows the config rather than a fixed number.
		Assert.True(Soon(() => Rows<Icon>(rewards.table) == ConfigManager.inst.DB_ActivityRankReward.GetStageRankRewards(2).Count));
		CloseAll();
	}

	[Fact]
	public void TheAllianceEventsButtonsListItsMembersScoresAndItsRequirements()
	{
		OpenEvent("Event_AllianceActivity");
		Tap("PlayerScoreBtn");
		AlliancMemeberScorePopup scores = Shown<AlliancMemeberScorePopup>();
		// The popup needs one row per member in the alliance data held by PlayerData.
		Assert.True(Soon(() => Rows<AlliancMemeberScoreItem>(scores.grid) == PlayerData.inst.allianceData.members.datas.Count));
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "activity:getAllianceMemberScore");
		UIManager.inst.CloseAllPopup();

		Tap("RequirementsBtn");
		AllianceActivityRequirementPopup requirements = Shown<AllianceActivityRequirementPopup>();
		// The row count is compared with the config's current requirement info for 1.
		Assert.True(Soon(() => Rows<AllianceRequirementItem>(requirements.grid) == ConfigManager.inst.DB_ActivityRequirement.GetCurrentRequirementInfo(1).Count));
		CloseAll();
	}

	[Fact]
	public void TheFallenKnightsRewardsLeadToTheRankRewardsThePastRankingsAndTheHelp()
	{
		OpenEvent("Event_Knight");
		Tap("RewardsBtn");
		FallenKnightRewardsDetailDlg dlg = Shown<FallenKnightRewardsDetailDlg>();
		Assert.True(Soon(() => Rows<FallenKnightScoreReqItemRenderer>(dlg.table) == ConfigManager.inst.DB_FallenKnightScoreReq.GetScoreReqList().Count));

		Tap("AllianceRankRewardsBtn");
		FallenKnightRewardsPopup rewards = Shown<FallenKnightRewardsPopup>();
		// Only rank reward entries whose Type is 1 are counted for the alliance ranking list.
		Assert.True(Soon(() => Rows<FallenKnightRankRewardItemRenderer>(rewards.table) == ConfigManager.inst.DB_FallenKnightRankReward.GetRankRewardList().Count(r => r.Type == 1)));
		UIManager.inst.CloseAllPopup();
		Tap("IndividualRankHistoryBtn");
		Assert.True(Soon(() => Rows<FallenKnightRankListItemRenderer>(Shown<FallenKnightIndividualRankPopup>().table) == 1));
		UIManager.inst.CloseAllPopup();
		Tap("AllianceRankHistoryBtn");
		Assert.True(Soon(() => Rows<FallenKnightRankListItemRenderer>(Shown<FallenKnightAllianceRankPopup>().table) == 1));
		UIManager.inst.CloseAllPopup();
		Tap("HelpBtn");
		// The expected text is the localisation key itself, so the label is expected to hold that
		// key string unchanged.
		Assert.Equal("help_event_fallen_knight_rewards_description", Shown<FallenKnightRewardsHelpPopup>().helpInfoLable.text);
		CloseAll();
	}

	[Fact]
	public void StartingTheFallenKnightsSiegeLeadsToItsMarchesInTheAllianceWar()
	{
		OpenEvent("Event_Knight");
		ActivityFallenKnightDlg dlg = Shown<ActivityFallenKnightDlg>();
		// Another test may have started the siege already.
		Assert.True(Soon(() => dlg.OnGoingPanel.activeInHierarchy || dlg.AbleToStartR4.activeInHierarchy));
		// The start popup is tapped through only when the siege is not already running, so the
		// test passes whatever order the collection runs in.
		if (!dlg.OnGoingPanel.activeInHierarchy)
		{
			Tap("BeginBtn");
			Assert.NotNull(Shown<ActivityFallenKnightStartPopup>());
			Tap("ConfirmBtn");
		}
		Assert.True(Soon(() => dlg.OnGoingPanel.activeInHierarchy));
		// The whole received log is searched, so a start call sent by an earlier test also
		// satisfies this check.
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "activity:startKnightActivity");
		Tap("BattleDetailsBtn");
		// The war dialog reached from the siege's battle details must open with its knight toggle
		// on.
		Assert.True(Shown<AllianceWar_MainDlg>().knightToggle.value);
		CloseAll();
	}

	[Fact]
	public void TheAllianceWarsButtonsShowItsRewardsItsStoryAndTheRewardsToShare()
	{
		OpenEvent("Event_AlianceWar");
		Tap("AwardBtn");
		Assert.True(Soon(() => Rows<AllianceRewardGroupRender>(Shown<AllianceRewardInstructionPopup>().table) > 0));
		UIManager.inst.CloseAllPopup();
		Tap("PlotBtn");
		Assert.NotNull(Shown<GeneralPlotInstructionPopup>());
		UIManager.inst.CloseAllPopup();
		Tap("ViewScoreBtn");
		AllianceRewardDistributionPopup share = Shown<AllianceRewardDistributionPopup>();
		// Three reward rows are expected on the right. The left grid needs one row per alliance
		// member.
		Assert.True(Soon(() => Rows<AllianceRewardItemRender>(share.rightGrid) == 3));
		Assert.True(Soon(() => Rows<AllianceMemberItemRender>(share.leftGrid) == PlayerData.inst.allianceData.members.datas.Count));
		CloseAll();
	}

	[Fact]
	public void ThePitsButtonsShowItsPastRankingsAndItsRewards()
	{
		OpenEvent("Event_Pit");
		Tap("ViewRankBtn");
		Assert.True(Soon(() => Rows<PitExploreRankContainer>(Shown<PitExploreViewRankPopup>()) == 1));
		UIManager.inst.CloseAllPopup();
		Tap("ViewRewardsBtn");
		Assert.True(Soon(() => Rows<PitRewardItem>(Shown<PitAllRewardPopup>()) > 0));
		UIManager.inst.CloseAllPopup();
		Tap("ScoreRewardBtn");
		PitScoreRewardPopup scores = Shown<PitScoreRewardPopup>();
		// Every UILabel under the table is counted, and the total must equal the number of collect
		// reward entries in the abyss config.
		Assert.True(Soon(() => Rows<UILabel>(scores.table) == ConfigManager.inst.DB_AbyssCollectReward.AllCollectRewardInfo.Count));
		CloseAll();
	}

	[Fact]
	public void APlayerSignedUpForAnEarlierRoundOfThePitSignsUpForTheNewOne()
	{
		// Worked timeline relative to now: registration opened at now - 86520, the sign-up at now
		// - 86490 was for round 1, and round 2 began at now - 86460. The sign-up therefore falls
		// inside the registration window but names an earlier round than the running one.
		long now = NetServerTime.inst.ServerTimestamp;
		// The second day-long round runs; the player signed up for the first in this registration window.
		PitExplorePayload.Instance.Decode(Utils.Hash(
			"config", Utils.Hash("start_time", now - 86400 - 60, "end_time", now + 86400, "reg_start_time", now - 86400 - 120, "reg_end_time", now + 86400, "round", 2, "duration", 86400, "interval", 0, "status", 1),
			"reg_info", Utils.Hash("reg_time", now - 86400 - 90, "round", 1)));
		UIManager.inst.OpenDlg("Pit/PitExploreDetailsDlg");
		// The button must show the register text, because the recorded registration names round 1
		// while round 2 is running.
		Assert.Equal(Utils.XLAT("event_fire_kingdom_register_button"), Shown<PitExploreDetailsDlg>().transform.Find("SignUpBtn").GetComponentInChildren<UILabel>().text);
		Tap("SignUpBtn");
		Assert.NotNull(Shown<PitExploreSignUpPopup>());
		CloseAll();
		// Opening the pit through the payload's scene method must land on the same details dialog
		// as OpenDlg did.
		PitExplorePayload.Instance.ShowPitActivityScene();
		Assert.NotNull(Shown<PitExploreDetailsDlg>());
		CloseAll();
	}
}
