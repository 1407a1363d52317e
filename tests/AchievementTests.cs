/*
 * Opens the achievement dialog, checks which rows it lists and their progress and claim buttons,
 * then claims one row. The test then checks the row, the bag and the server's saved state, and
 * that a second claim is refused. The server's side is read by calling its "init" through the
 * shared RunningGame fixture.
 */
using System.Linq;
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class AchievementTests
{
	readonly RunningGame game;

	public AchievementTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheListShowsThePlayersAchievementsAndAClaimChangesTheServerAndTheRow()
	{
		UIManager.inst.OpenDlg("AchievementDlg");
		AchievementDlg dlg = Object.FindObjectOfType<AchievementDlg>();
		AchievementItemRenderer[] rows = dlg.container.GetComponentsInChildren<AchievementItemRenderer>();
		// The ids are sorted before the comparison, so the row order does not matter, only that 1
		// and 4 are listed.
		Assert.Equal(new long[] { 1, 4 }, rows.Select(r => r.AchievementId).OrderBy(id => id));
		AchievementItemRenderer reached = rows.First(r => r.AchievementId == 1);
		Assert.Equal("10/10", reached.progressContent.text);
		Assert.True(reached.claim.gameObject.activeSelf);
		Assert.False(rows.First(r => r.AchievementId == 4).claim.gameObject.activeSelf);

		reached.OnClaimHandler();
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Achievements.Get(1).IsClaim, 20));
		Assert.True(reached.finishGo.activeSelf);
		// This is an absolute count, so item 2001 must have 5 after the first claim.
		Assert.Equal(5, DBManager.inst.DB_Item.GetQuantity(2001));

		// The server keeps the claim: a new start of the game would get it.
		string init = game.Call("call", "init");
		// The substring fixes both the field order and the values of the saved record.
		Assert.Contains("\"achievement_id\":1,\"uid\":1001,\"progress\":10,\"status\":2", init);

		// Claiming again is refused and changes nothing.
		reached.OnClaimHandler();
		// One frame is run for the refusal, then the count must still be 5.
		RunningGame.RunFramesUntil(() => false, 1);
		Assert.Equal(5, DBManager.inst.DB_Item.GetQuantity(2001));
		UIManager.inst.CloseDlg();
	}
}
