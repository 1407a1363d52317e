/*
 * Opens mails the way a player does, through the HUD's mail button, a tab and a row, and checks
 * what each mail's popup shows and what it sends. TapMail is shared with other test classes. It
 * polls for each object before tapping, because the tab and the rows appear some frames after the
 * previous tap.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class MailReadTests
{
	readonly RunningGame game;

	public MailReadTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>Taps the HUD's mail button, the tab and then the mail's row, as the player's click lines do.</summary>
	public static void TapMail(string tab, string row)
	{
		GameObject.Find("MailBtn").SendMessage("OnClick");
		// Up to 5 frames for the tab and 10 for the row; a failed wait fails the calling test
		// here.
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find(tab) != null, 5));
		GameObject.Find(tab).SendMessage("OnClick");
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find(row) != null, 10));
		GameObject.Find(row).SendMessage("OnClick");
	}

	[Fact]
	public void TappingASystemMailOpensItWithItsTextAndRewardsAndMarksItRead()
	{
		TapMail("System", "Mail_1");
		SystemMailPopup popup = Object.FindObjectOfType<SystemMailPopup>();
		Assert.NotNull(popup);
		Assert.Equal("My lord, the kingdom greets you. Take these supplies for your first days.", popup.messageLabel.text);
		Assert.Equal(2, popup.rewardsTable.GetComponentsInChildren<RewardRender>().Length);

		// The read flag is checked at once, while the server's Mail:tagRead call for id 1 is only
		// polled for.
		Assert.True(PlayerData.inst.mail.GetMailById(1).isRead);
		Assert.True(RunningGame.RunFramesUntil(() => JArray.Parse(game.Received()).Any(c => (string)c["action"] == "Mail:tagRead" && (long)c["params"]["mail_ids"][0] == 1), 10));
		// The popup is closed before the mail dialog beneath it.
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TappingABattleReportOpensTheReportWithBothSides()
	{
		TapMail("BattleReport", "Mail_7");
		AllianceMailPopup popup = Object.FindObjectOfType<AllianceMailPopup>();
		Assert.NotNull(popup);
		Assert.Equal("K: 1 X: 110 Y: 104", popup.otherwaroverview.position.text);
		Assert.Equal("170", popup.mytroopoverview.survived.text);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void APlayersTeleportInvitesTeleportButtonShowsWhereTheCityWouldGoUntilCancelled()
	{
		TapMail("Alliance", "Mail_20");
		RunningGame.WaitFor<TeleportInvitePopup>();
		// Counts the loadUserBasicInfo calls made so far, so only a call sent after the tap ends
		// the wait.
		int asked = game.Calls("Player:loadUserBasicInfo").Length;
		RunningGame.Tap("TeleportBtn");
		Assert.True(RunningGame.RunFramesUntil(() => game.Calls("Player:loadUserBasicInfo").Length > asked, 10));
		RunningGame.WaitFor<TeleportHighlight>();
		Assert.Null(Object.FindObjectOfType<TeleportInvitePopup>());
		RunningGame.Tap("CancelButton");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<TeleportHighlight>() == null, 10));
		WorldMapTests.BackToTheCity();
	}
}
