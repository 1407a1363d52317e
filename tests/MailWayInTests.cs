/*
 * Follows the buttons inside report and battle-report mails to the screens they lead to: the
 * alliance celebration with its ranks, summon and chest, the phantom list, and a battle's troop
 * detail and delete confirmation. Tap and Shown poll for up to 10 frames and put the name of what
 * they waited for in the failure message. Labels flattens a screen's label texts for contains and
 * sequence checks.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class MailWayInTests
{
	public MailWayInTests(RunningGame game)
	{
	}

	/// <summary>Taps the object of that name once it is on screen, as the player's click line does.</summary>
	public static void Tap(string name)
	{
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find(name) != null, 10), name);
		GameObject.Find(name).SendMessage("OnClick");
	}

	public static T Shown<T>() where T : Object
	{
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<T>() != null, 10), typeof(T).Name);
		return Object.FindObjectOfType<T>();
	}

	static string[] Labels(Component screen)
	{
		// GetComponentsInChildren skips inactive objects by default, so only visible labels are
		// read.
		return screen.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
	}

	[Fact]
	public void TheCelebrationMailLeadsToTheCelebrationItsRanksTheSummonAndAChestsRewards()
	{
		MailReadTests.TapMail("Report", "Mail_25");
		Tap("bottomButton");
		ValhallaAllianceCelebrationDlg celebration = Shown<ValhallaAllianceCelebrationDlg>();
		Assert.Equal(3, celebration.GetComponentsInChildren<ValhallaCelebrationProgressSlot>().Length);

		Tap("RankBtn");
		ValhallaAllianceCelebrationRankPopup ranks = Shown<ValhallaAllianceCelebrationRankPopup>();
		// Polled so the week's row may fill in after the popup appears; a failure prints the
		// labels found instead.
		Assert.True(RunningGame.RunFramesUntil(() => Labels(ranks.weekRank).SequenceEqual(new[] { "1", "Lord1001", "10" }), 10), string.Join(",", Labels(ranks.weekRank)));
		UIManager.inst.CloseAllPopup();

		Tap("SummonBtn");
		Shown<ValhallaAllianceSummonPopup>();
		Tap("summonButton");
		// A summon counts as done once the alliance data holds a servant id above zero.
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.allianceData.servantId > 0, 10));
		Tap("_textureBoxStatus");
		ValhallaAllianceCelebrationRewardPopup chest = Shown<ValhallaAllianceCelebrationRewardPopup>();
		// Prestige, crystals and the step's two items.
		Assert.Equal(4, chest.GetComponentsInChildren<ValhallaCelebrationRewardSlot>().Length);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheFadedPhantomMailLeadsToThePhantomList()
	{
		MailReadTests.TapMail("Report", "Mail_26");
		Tap("bottomButton");
		DragonPhantomItem row = Shown<DragonPhantomListDlg>().GetComponentsInChildren<DragonPhantomItem>().Single();
		Assert.Equal("item_dragon_shadow_24h_name", row.LabelName.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ABattleReportShowsItsTroopDetailAndDeletingTickedMailsAsksFirst()
	{
		MailReadTests.TapMail("BattleReport", "Mail_7");
		Tap("TroopDetailBtn");
		string[] detail = Labels(Shown<WarReportDetail>());
		Assert.Contains("Lord1001", detail);
		Assert.Contains("Lord1002", detail);
		Assert.Contains("170", detail);
		UIManager.inst.CloseAllPopup();

		Tap("selectToggle");
		Tap("DeleteBtn");
		DoubleButtonPopup confirm = Shown<DoubleButtonPopup>();
		Assert.Contains("mail_delete_confirm", Labels(confirm));
		Tap("BTN_leftButton");
		// The confirmation has to be gone within 5 frames of its left button being tapped.
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<DoubleButtonPopup>() == null, 5));
		UIManager.inst.CloseDlg();
	}
}
