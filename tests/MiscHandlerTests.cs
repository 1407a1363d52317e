/*
 * Covers small handlers across the game: the store reached from the recommended package, the
 * hidden rebate entry, copying the player's name, writing to a teleport invite's sender, jumping
 * to a report's place on the map, a help text's link, the come-back notifications and claiming
 * anniversary tokens. Logged captures Unity's log while an action runs. This lets tests check a
 * logged link and that no exception was logged.
 */
using System.IO;
using System.Linq;
using com.ixnelix.notification;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class MiscHandlerTests
{
	readonly RunningGame game;

	public MiscHandlerTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>The log's lines of the given type while the action runs.</summary>
	static string Logged(LogType wanted, System.Action action)
	{
		string log = string.Empty;
		Application.LogCallback logged = (text, trace, type) =>
		{
			if (type == wanted)
				log += text + "\n";
		};
		// The handler is removed in finally, so a failing assertion inside the action does not
		// leave it attached for later tests.
		Application.logMessageReceived += logged;
		try
		{
			action();
		}
		finally
		{
			Application.logMessageReceived -= logged;
		}
		return log;
	}

	[Fact]
	public void WithAStoreTheHudsRecommendedPackageLeadsOnToTheWholeStore()
	{
		string packaged = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "game_settings.json"));
		JObject settings = JObject.Parse(packaged);
		// Sets the Android store channel in a copy of the packaged settings; the original text is
		// put back in finally.
		settings["runtime"]["iapChannel"]["android"] = "amazon";
		SettingReader.Instance.SetData(settings.ToString());
		try
		{
			RunningGame.Tap("IAP");
			RunningGame.WaitFor<IAPRecommendedPackageDialog>();
			RunningGame.Tap("m_morebtn");
			RunningGame.WaitFor<IAPStoreDialog>();
		}
		finally
		{
			SettingReader.Instance.SetData(packaged);
			UIManager.inst.CloseDlg();
			UIManager.inst.CloseDlg();
		}
		// With the packaged settings back, the HUD's IAP entry must be gone within 5 frames.
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find("IAP") == null, 5));
	}

	[Fact]
	public void TheHudsHiddenRebateEntryTakesNoTap()
	{
		RebateHUD entry = UIManager.inst.publicHUD.GetComponentInChildren<RebateHUD>();
		Assert.True(RunningGame.RunFramesUntil(() => !entry.rootNode.activeSelf, 2));
		// GameObject.Find skips inactive objects, so the hidden entry offers nothing to tap.
		Assert.Null(GameObject.Find("Rebate"));
	}

	[Fact]
	public void TheProfilesCopyNameButtonCopiesThePlayersName()
	{
		RunningGame.Tap("PlayerInfoBtn");
		RunningGame.WaitFor<PlayerProfileDlgDetail>();
		// Clearing the clipboard first keeps a leftover name from passing the check.
		GUIUtility.systemCopyBuffer = string.Empty;
		RunningGame.Tap("CopyNameBtn");
		Assert.Equal(PlayerData.inst.userData.userName, GUIUtility.systemCopyBuffer);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ATeleportInvitesMailToButtonWritesToItsSender()
	{
		MailReadTests.TapMail("Alliance", "Mail_20");
		RunningGame.WaitFor<TeleportInvitePopup>();
		RunningGame.Tap("MailToBtn");
		Assert.Equal("Lord1002", RunningGame.WaitFor<MailComposeDlg>().m_RecipientInput.value);
		Assert.Null(Object.FindObjectOfType<TeleportInvitePopup>());
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheMonsterAndKingdomBossReportsShowTheirFightsPlaceOnTheMap()
	{
		MailReadTests.TapMail("BattleReport", "Mail_9");
		RunningGame.Tap("position");
		// The jump counts as finished once the game is in PVP mode at the report's coordinate and
		// the cloud overlay is hidden.
		Assert.True(RunningGame.RunFramesUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode
			&& PVPSystem.Instance.Map.CurrentLocation.Equals(new Coordinate(1, 95, 98)) && !UIManager.inst.Cloud.gameObject.activeSelf, 20));
		Assert.Null(Object.FindObjectOfType<MonsterReportPopup>());

		MailReadTests.TapMail("BattleReport", "Mail_10");
		RunningGame.Tap("boss");
		Assert.True(RunningGame.RunFramesUntil(() => PVPSystem.Instance.Map.CurrentLocation.Equals(new Coordinate(1, 150, 150)), 10));
		Assert.Null(Object.FindObjectOfType<KingdomBossReportPopup>());
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TheLuckyArchersHelpOpensTheLinkInItsText()
	{
		RunningGame.Tap("Marksman");
		RunningGame.Tap("HelpBtn");
		RunningGame.WaitFor<HelpPopup>();
		// Tapping the text logs an OpenURL line with the link, caught here from the Log channel.
		Assert.Contains("OpenURL: https://www.example.com/lucky-archer", Logged(LogType.Log, () => RunningGame.Tap("description")));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void GoingToTheBackgroundAsksThePlayerToComeBackInTwoDaysThenEveryFiveDays()
	{
		// The scheduled alarms are read while the engine is paused, and the engine resumes before
		// any assertion can fail.
		EngineHost.SetPaused(true);
		NotificationServiceBridge.Alarm[] calls = NotificationServiceBridge.Scheduled.Where(a => a.message == "notification_call_back").OrderBy(a => a.due).ToArray();
		EngineHost.SetPaused(false);
		Assert.Equal(31, calls.Length);
		// Each check allows 0.01 day of slack: the first alarm is 2 days out, the next 3 days
		// after it, and the last two are 5 days apart.
		Assert.InRange((calls[0].due - System.DateTime.Now).TotalDays, 1.99, 2.01);
		Assert.InRange((calls[1].due - calls[0].due).TotalDays, 2.99, 3.01);
		Assert.InRange((calls[30].due - calls[29].due).TotalDays, 4.99, 5.01);
	}

	[Fact]
	public void TheAnniversarySalesWaitingTokensAreClaimedIntoTheBag()
	{
		RunningGame.Tap("IAPAnniversary");
		RunningGame.WaitFor<AnniversaryIapMainDlg>();
		RunningGame.Tap("MorePropsBtn");
		AnniversaryIapPropsPopup popup = RunningGame.WaitFor<AnniversaryIapPropsPopup>();
		long tokens = DB.DBManager.inst.DB_Item.GetQuantity(AnniversaryIapPayload.Instance.NeedPropsId);
		long waiting = AnniversaryIapPayload.Instance.AnnvIapData.CanReceivePropsNum;
		Assert.True(waiting > 0);
		// Only exceptions are collected while claiming; the wait ends when the top-up button shows
		// again.
		string exceptions = Logged(LogType.Exception, () =>
		{
			RunningGame.Tap("topupClaimButton");
			Assert.True(RunningGame.RunFramesUntil(() => popup.topupButton.gameObject.activeSelf, 10));
		});
		Assert.Equal(string.Empty, exceptions);
		Assert.True(game.Sent("anniversary:claim"));
		// The bag must grow by exactly the waiting amount: 5 tokens and 3 waiting give 8.
		Assert.Equal(tokens + waiting, DB.DBManager.inst.DB_Item.GetQuantity(AnniversaryIapPayload.Instance.NeedPropsId));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
