using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// The ways in through the armories, each by taps from the start: the knight's forge to the
/// knight's profile, and the armory's equipment detail to its gem sockets.
/// </summary>
[Collection("Running game")]
public class ArmoryAndKnightWaysInTests
{
	readonly RunningGame game;

	public ArmoryAndKnightWaysInTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void APieceForgedAtTheKnightsForgeReplacesTheKnightsAndShowsTheKnightsProfile()
	{
		CityTouchCircle.Close();
		RunningGame.Tap("dk_forge");
		RunningGame.Tap("CircleMenu_armory");
		RunningGame.Tap("ScrollTab");
		RunningGame.Tap("GoForgeBtn");
		RunningGame.Tap("forgeBtn");
		Assert.True(game.Sent("dragonKnight:forgeEquipment"));
		RunningGame.Tap("euipBtn");
		RunningGame.WaitFor<DragonKnightProfileDlg>();
		Assert.True(game.Sent("dragonKnight:replaceEquipment"));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AnArmoryPiecesEmptySocketOffersItsGemsAndTheGemSetOffersItsRemoval()
	{
		CityTouchCircle.Close();
		RunningGame.Tap("forge");
		RunningGame.Tap("CircleMenu_armory");
		RunningGame.Tap("EquipmentTab");
		RunningGame.Tap("Equipment_301");
		RunningGame.Tap("GemSlot_0");
		RunningGame.WaitFor<EquipmentGemInsetPopup>();
		RunningGame.Tap("m_Toggle");
		RunningGame.Tap("EmbedBtn");
		Assert.True(game.Sent("Blacksmith:embedGem"));

		RunningGame.Tap("GemSlot_0");
		RunningGame.WaitFor<EquipmentGemRemovePopup>();
		// No reclaim item is held: the gem comes back for a bought one, and the piece is as it was.
		RunningGame.Tap("BuyAndUseBtn");
		Assert.True(game.Sent("Blacksmith:removeGem"));
		Assert.True(RunningGame.RunFramesUntil(() => DB.DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(301).gems.Count == 0, 10));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
