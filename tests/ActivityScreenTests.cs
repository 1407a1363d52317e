/*
 * Drives two activity screens through the UI manager and simulated clicks, then checks what they
 * show and what the client sent. Both tests use the shared running game: they open a dialog, run
 * frames with RunFramesUntil until a condition holds or 10 seconds pass, assert, and then close
 * the dialog. Closing keeps the HUD reachable for later tests in the collection.
 */
using System.Collections;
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
	public void TheAnniversaryHallOfChampionsShowsTheServersChampions()
	{
		UIManager.inst.OpenDlg("Anniversary/AnniversaryOverDlg", null);
		Anniversary.AnniversaryOverDlg dlg = Object.FindObjectOfType<Anniversary.AnniversaryOverDlg>();
		// The champion label is filled some frames after the dialog opens, so the test waits for
		// it to become non-empty before comparing text.
		Assert.True(RunningGame.RunFramesUntil(() => dlg.championNames[0].text != string.Empty, 10));
		Assert.Equal("1. Wolfmother (#1)", dlg.championNames[0].text);
		Assert.False(dlg.noChampionLabel.gameObject.activeSelf);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheTimeLimitActivitysRoundEndBringsItsNextRoundAndClosesTheDetailScreen()
	{
		// The activity as it stood in its first round, which ends in 3 seconds.
		long now = NetServerTime.inst.ServerTimestamp;
		RoundActivityData activity = new RoundActivityData();
		activity.Type = ActivityBaseData.ActivityType.TimeLimit;
		// Ending the round at now + 3 puts the round change well inside the 10-second wait below,
		// so the new-round event fires during the test.
		activity.Decode(new Hashtable { { "start_time", now - 10 }, { "end_time", now + 600 }, { "activity_id", 1 }, { "total_round", 2 }, { "stronghold_level", 1 }, { "round", new Hashtable { { "config_id", 1 }, { "index", 1 }, { "end_time", now + 3 } } } });
		int started = 0;
		// The counter records how often the new-round event fires. The handler is removed at the
		// end so later tests do not increment it.
		System.Action onStart = () => started++;
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound += onStart;
		ActivityManager.Intance.CurrentTimeLimitActivity = activity;

		GameObject.Find("ActivityBtn").SendMessage("OnClick");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<ActivityMainDlg>() != null, 10));
		GameObject.Find("Event_TimeLimit").SendMessage("OnClick");
		ActivityDetailDlg dlg = Object.FindObjectOfType<ActivityDetailDlg>();
		// The round's end loads the activity again: the stand-in's is in its second round.
		Assert.True(RunningGame.RunFramesUntil(() => started == 1, 10));
		Assert.Equal(2, ActivityManager.Intance.CurrentTimeLimitActivity.CurrentRound.index);
		Assert.False(dlg.gameObject.activeSelf);
		// The reload shows up as a getIntegralActivityState call among the received calls, which
		// are parsed as a JSON array of objects with an "action" field.
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "activity:getIntegralActivityState");
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound -= onStart;
		UIManager.inst.CloseDlg();
	}
}
