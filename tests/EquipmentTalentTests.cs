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
		Assert.True(RunningGame.RunFramesUntil(() => dlg.enhanceLevel.text == "+1", 20));
		Assert.Equal(1, DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(301).enhanced);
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
		Assert.Equal("1/2", popup.talentLevel.text);

		popup.OnLearnClick();
		Assert.True(RunningGame.RunFramesUntil(() => popup.talentLevel.text == "2/2", 20));
		Assert.True(DBManager.inst.DB_Talent.IsTalentOwned(2));
		Assert.Equal(1, DBManager.inst.DB_hero.Get(PlayerData.inst.uid).skill_points);
		Assert.Contains("\"talent_id\":2", game.Received());
		popup.OnLearnClick();
		UIManager.inst.CloseDlg();
	}
}
