using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ActivityScreenTests
{
	readonly RunningGame game;

	public ActivityScreenTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheFallenKnightsRewardsListEachScoreThresholdAndOpenTheRankRewards()
	{
		UIManager.inst.OpenDlg("Activity/ActivityFallenKnightDlg", new ActivityFallenKnightDlg.Params(), true, true, true);
		Object.FindObjectOfType<ActivityFallenKnightDlg>().ViewRewardsBtnPressed();
		FallenKnightRewardsDetailDlg dlg = Object.FindObjectOfType<FallenKnightRewardsDetailDlg>();
		Assert.Equal(ConfigManager.inst.DB_FallenKnightScoreReq.GetScoreReqList().Count, dlg.table.GetComponentsInChildren<FallenKnightScoreReqItemRenderer>().Length);

		dlg.OnAllianceRankRewardsPressed();
		FallenKnightRewardsPopup popup = Object.FindObjectOfType<FallenKnightRewardsPopup>();
		Assert.Equal(ConfigManager.inst.DB_FallenKnightRankReward.GetRankRewardList().Count(r => r.Type == 1), popup.table.GetComponentsInChildren<FallenKnightRankRewardItemRenderer>().Length);
		popup.OnCloseBtnPressed();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheAllianceEventsPlayerScoresListTheAlliancesMembers()
	{
		AllianceActivityData alliance = new AllianceActivityData();
		alliance.Decode(new Hashtable { { "start_time", 1 }, { "end_time", NetServerTime.inst.ServerTimestamp + 600 }, { "alliance_level", 1 }, { "round", new Hashtable { { "config_id", 1 }, { "index", 1 } } } });
		UIManager.inst.OpenDlg("Activity/AllianceActivityDetailDlg", new AllianceActivityDetailDlg.Parameter { data = alliance }, true, true, true);
		Object.FindObjectOfType<AllianceActivityDetailDlg>().OnViewPlayerScore();
		AllianceEventParticipationPopup popup = Object.FindObjectOfType<AllianceEventParticipationPopup>();
		Assert.True(RunningGame.RunFramesUntil(() => popup.table.GetComponentsInChildren<AllianceBossRankingItemRenderer>().Length > 0, 10));
		Assert.Equal(PlayerData.inst.allianceData.members.datas.Count, popup.table.GetComponentsInChildren<AllianceBossRankingItemRenderer>().Length);
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "activity:getRankList" && (string)c["params"]["type"] == "member");
		popup.OnCloseBtnPressed();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheAnniversaryHallOfChampionsShowsTheServersChampions()
	{
		UIManager.inst.OpenDlg("Anniversary/AnniversaryOverDlg", null);
		Anniversary.AnniversaryOverDlg dlg = Object.FindObjectOfType<Anniversary.AnniversaryOverDlg>();
		Assert.True(RunningGame.RunFramesUntil(() => dlg.championNames[0].text != string.Empty, 10));
		Assert.Equal("1. Wolfmother (#1)", dlg.championNames[0].text);
		Assert.False(dlg.noChampionLabel.gameObject.activeSelf);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheTimeLimitActivitysRoundsStartAndItsLastEndClosesTheDetailScreen()
	{
		long now = NetServerTime.inst.ServerTimestamp;
		RoundActivityData activity = new RoundActivityData();
		activity.Type = ActivityBaseData.ActivityType.TimeLimit;
		activity.Decode(new Hashtable { { "start_time", now - 10 }, { "end_time", now + 600 }, { "activity_id", 1 }, { "total_round", 2 }, { "stronghold_level", 1 }, { "round", new Hashtable { { "config_id", 1 }, { "index", 1 }, { "end_time", now + 3 } } } });
		int started = 0;
		int finished = 0;
		System.Action onStart = () => started++;
		System.Action onFinish = () => finished++;
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound += onStart;
		ActivityManager.Intance.OnTimeLimitActivityFinish += onFinish;
		ActivityManager.Intance.CurrentTimeLimitActivity = activity;
		Assert.True(RunningGame.RunFramesUntil(() => started == 1, 5));

		UIManager.inst.OpenDlg("Activity/ActivityDetailDlg", new ActivityDetailDlg.Parameter { data = activity }, true, true, true);
		ActivityDetailDlg dlg = Object.FindObjectOfType<ActivityDetailDlg>();
		// The round's end loads the activity again; the stand-in runs none, so the activity has ended.
		Assert.True(RunningGame.RunFramesUntil(() => finished == 1, 10));
		Assert.False(dlg.gameObject.activeSelf);
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "activity:getIntegralActivityState");
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound -= onStart;
		ActivityManager.Intance.OnTimeLimitActivityFinish -= onFinish;
	}
}
