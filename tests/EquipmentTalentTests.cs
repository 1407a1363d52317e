/*
 * Drives the equipment enhance dialog and the talent tree inside the running game that the
 * "Running game" collection shares, calling the dialogs' click handlers directly and then running
 * frames until the server's reply has been applied. Each test checks the outcome in three places:
 * the dialog's labels, the local data tables, and the request text the game recorded. The talent
 * tests share one hero, so learning reads the current level from the popup instead of assuming it.
 */
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class EquipmentTalentTests
{
	readonly RunningGame game;

	public EquipmentTalentTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void EnhancingAPieceRaisesItsLevelOnTheServerAndInTheBag()
	{
		UIManager.inst.OpenDlg("Equipment/EquipmentEnhanceDlg", new EquipmentEnhanceDlg.Parameter { bagType = BagType.Hero, selectedEquipmentItemID = 301 }, true, true, true);
		EquipmentEnhanceDlg dlg = Object.FindObjectOfType<EquipmentEnhanceDlg>();
		Assert.Equal("+0", dlg.enhanceLevel.text);
		Assert.True(dlg.enhanceButton.isEnabled);

		dlg.OnEnhanceClick();
		// The reply is applied only over later frames, so the label is polled for at most 20
		// frames instead of being read right after the click.
		Assert.True(RunningGame.RunFramesUntil(() => dlg.enhanceLevel.text == "+1", 20));
		Assert.Equal(1, DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(301).enhanced);
		// Received() holds the text of the requests sent, so the exact action and params must
		// appear in it in this order.
		Assert.Contains("\"action\":\"Blacksmith:enhance\",\"params\":{\"item_id\":301}", game.Received());
		// The piece has no row for level 2: the top is reached.
		Assert.False(dlg.enhanceButton.isEnabled);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void LearningATalentFromTheTreeSpendsAPointAndAddsTheTalent()
	{
		UIManager.inst.OpenDlg("Talent/TalentTreeDlg", new TalentTreeDlg.Parameter { index = 0 }, true);
		TalentTreeDlg tree = Object.FindObjectOfType<TalentTreeDlg>();
		tree.OnTalentSlotClick(1);
		TalentEnhanceDlg popup = Object.FindObjectOfType<TalentEnhanceDlg>();
		// Node 1's levels are talents 1 and 2; the other tests may have reset the first.
		int level = popup.talentLevel.text[0] - '0';
		HeroData hero = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
		int points = hero.skill_points;

		popup.OnLearnClick();
		// With level 1 the label must become "2/2", since the node has two levels.
		Assert.True(RunningGame.RunFramesUntil(() => popup.talentLevel.text == (level + 1) + "/2", 20));
		Assert.True(DBManager.inst.DB_Talent.IsTalentOwned(level + 1));
		Assert.Equal(points - 1, hero.skill_points);
		Assert.Contains("\"talent_id\":" + (level + 1), game.Received());
		UIManager.inst.ClosePopup(popup.ID);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ResettingTheTalentsBuysTheResetItemAndGivesThePointsBack()
	{
		UIManager.inst.OpenDlg("Talent/TalentTreeDlg", new TalentTreeDlg.Parameter { index = 0 }, true);
		HeroData hero = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
		// After the reset every talent of tree 1 comes back as a point, so the expected total is
		// the current points plus that count.
		int points = hero.skill_points + DBManager.inst.DB_Talent.GetTalentTreeTalentCount(1);
		// Gold is read before the reset so that the 500 spent on the bought item can be checked.
		long gold = PlayerData.inst.userData.currency.gold;
		Object.FindObjectOfType<TalentTreeDlg>().OnResetButtonClick();

		// None is held: one is bought from the shop offer.
		Object.FindObjectOfType<UseOrBuyAndUseItemPopup>().OnButtonClick();
		// CanReset turns false once no talent is left to reset, which marks the reply as applied.
		Assert.True(RunningGame.RunFramesUntil(() => !DBManager.inst.DB_Talent.CanReset(), 20));
		Assert.Equal(points, hero.skill_points);
		Assert.Equal(gold - 500, PlayerData.inst.userData.currency.gold);
		Assert.Null(Object.FindObjectOfType<UseOrBuyAndUseItemPopup>());
		UIManager.inst.CloseDlg();
	}
}
