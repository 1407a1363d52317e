/*
 * Covers the gem handbook, gem refining, gem sockets and the dungeon store, opening the dialogs
 * and popups through UIManager or by taps and calling their handlers. Each test waits in frames
 * for the server reply and then checks the gem and item tables, gold or coin counts, labels and
 * the requests sent. The refine and socket tests run one frame before picking from the grid, and
 * then pick a slot by its gem ID.
 */
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class GemTests
{
	readonly RunningGame game;

	public GemTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheHandbookListsTheGemsOfTheTreasurysBag()
	{
		UIManager.inst.OpenDlg("Equipment/DragonKnightEquipmentTreasuryDialog", new EquipmentTreasuryDlg.Parameter { bagType = BagType.DragonKnight, selectedGemId = 0 });
		Object.FindObjectOfType<EquipmentTreasuryDlg>().OnGemHandbookBtnClicked();
		EquipmentGemHandbookPopup popup = Object.FindObjectOfType<EquipmentGemHandbookPopup>();
		// The rune handbook shows the knight's gems at their last level.
		Assert.True(popup.runeHandbookContent.gameObject.activeSelf);
		Assert.False(popup.gemhandbookContent.gameObject.activeSelf);
		Assert.Equal("gem_dk_health_2", popup.runeHandbookContent.GetComponentInChildren<GemHandbookComponent>().gemConfigInfo.ID);
		UIManager.inst.ClosePopup(popup.ID);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheArmorysGemTabLeadsToTheGemHandbookAndTheRefining()
	{
		GameObject.Find("forge").SendMessage("OnClick");
		GameObject.Find("CircleMenu_armory").SendMessage("OnClick");
		GameObject.Find("GemTab").SendMessage("OnClick");
		GameObject.Find("gemHandbookBtn").SendMessage("OnClick");
		EquipmentGemHandbookPopup popup = Object.FindObjectOfType<EquipmentGemHandbookPopup>();
		// From the armory's gem tab the common handbook shows instead.
		Assert.True(popup.gemhandbookContent.gameObject.activeSelf);
		Assert.False(popup.runeHandbookContent.gameObject.activeSelf);
		UIManager.inst.ClosePopup(popup.ID);

		// The refining opens on the gem the tab selects first: the highest level, gem 4.
		GameObject.Find("EatGemsBtn").SendMessage("OnClick");
		// The refining must be the current dialog, not one left under another.
		Assert.True(UIManager.inst.IsTheCurrentDialog("Gem/EquipmentGemRefineDlg"));
		Assert.Equal(Utils.XLAT("id_lv") + " 2", Object.FindObjectOfType<EquipmentGemRefineDlg>().gemLevel.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void RefiningFeedsThePickedGemsAndRaisesTheLevel()
	{
		UIManager.inst.OpenDlg("Gem/EquipmentGemRefineDlg", new EquipmentGemRefineDlg.Parameter { gemId = 1, slotType = GemConstant.SlotType.lord }, true, true, true);
		EquipmentGemRefineDlg dlg = Object.FindObjectOfType<EquipmentGemRefineDlg>();
		// Refining is disabled until a gem is picked.
		Assert.False(dlg.refineButton.isEnabled);
		// Gem 2 (level 1, holding 95) gives 10 + 95: gem 1 reaches level 2 with 5 left over.
		GemItemSlot slot = System.Array.Find(dlg.grid.GetComponentsInChildren<GemItemSlot>(), s => s.GemData.ID == 2);
		// The condition is never true, so exactly one frame runs, letting the dialog finish its
		// setup before a slot is clicked.
		RunningGame.RunFramesUntil(() => false, 1);
		slot.m_Toggle.gameObject.SendMessage("OnClick");
		Assert.Equal("+105", dlg.gainedExp.text);

		dlg.OnRefineClick();
		// The fed gem is consumed, so its row is gone once the reply is applied.
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Gems.Get(2) == null, 20));
		Assert.Equal(2, DBManager.inst.DB_Gems.Get(1).Level);
		Assert.Equal(5, DBManager.inst.DB_Gems.Get(1).Exp);
		Assert.Contains("\"action\":\"Blacksmith:combineGem\",\"params\":{\"items\":[2],\"gem_item_id\":1}", game.Received());
		Assert.Equal(Utils.XLAT("id_lv") + " 2", dlg.gemLevel.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheDungeonStoreSellsItsOffersForItsCoins()
	{
		UIManager.inst.OpenDlg("DragonKnight/DungeonAncientStoreDialog", new DungeonAncientStoreDialog.Parameter { group = "dk_dungeon_shop", currency = "item_dk_dungeon_coin" }, true, true, true);
		DungeonAncientStoreDialog dlg = Object.FindObjectOfType<DungeonAncientStoreDialog>();
		// The store opens with 100 coins.
		Assert.Equal("100", dlg.currencyCount.text);
		DungeonAncientStoreItem[] items = dlg.grid.GetComponentsInChildren<DungeonAncientStoreItem>();
		Assert.Equal(2, items.Length);
		// 100 coins buy the offer of 30, not the one of 500.
		Assert.True(items[0].buyButton.isEnabled);
		Assert.False(items[1].buyButton.isEnabled);

		items[0].OnBuyClick();
		// Buying the offer of 30 leaves 100 - 30 = 70.
		Assert.True(RunningGame.RunFramesUntil(() => dlg.currencyCount.text == "70", 20));
		// The bought offer is one item 2408.
		Assert.Equal(1, DBManager.inst.DB_Item.GetQuantity(2408));
		Assert.Contains("\"action\":\"Item:buyConsumableItem\"", game.Received());
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AGemGoesIntoASocketAndComesBackForABoughtReclaimItem()
	{
		InventoryItemData piece = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(301);
		UIManager.inst.OpenPopup("Gem/EquipmentGemInsetPopup", new EquipmentGemInsetPopup.Parameter { slotType = GemConstant.SlotType.lord, gemType = GemConstant.GemType.COMMON, slotIndex = 0, inventoryData = piece });
		EquipmentGemInsetPopup inset = Object.FindObjectOfType<EquipmentGemInsetPopup>();
		RunningGame.RunFramesUntil(() => false, 1);
		// Gem 4 is picked by its ID from the grid, then embedded into slot 0 of piece 301.
		System.Array.Find(inset.m_Grid.GetComponentsInChildren<GemItemSlot>(), s => s.GemData.ID == 4).m_Toggle.gameObject.SendMessage("OnClick");
		inset.OnEmbedGemPressed();
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Gems.Get(4).Inlaid, 20));
		// The piece's slot 0 now holds gem 4.
		Assert.Equal(4, piece.gems[0]);
		Assert.Null(Object.FindObjectOfType<EquipmentGemInsetPopup>());

		// No reclaim item is held: the popup buys one with gold.
		long gold = PlayerData.inst.userData.currency.gold;
		UIManager.inst.OpenPopup("Gem/EquipmentGemRemovePopup", new EquipmentGemRemovePopup.Parameter { gemData = DBManager.inst.DB_Gems.Get(4), inventoryData = piece, slotIndex = 0 });
		Object.FindObjectOfType<EquipmentGemRemovePopup>().OnBuyAndUsePressed();
		Assert.True(RunningGame.RunFramesUntil(() => !DBManager.inst.DB_Gems.Get(4).Inlaid, 20));
		// Removing the gem leaves the piece with no gems.
		Assert.Empty(piece.gems);
		Assert.Equal(gold - 50, PlayerData.inst.userData.currency.gold);
		Assert.Contains("\"action\":\"Blacksmith:embedGem\"", game.Received());
		Assert.Contains("\"action\":\"Blacksmith:removeGem\"", game.Received());
	}
}
