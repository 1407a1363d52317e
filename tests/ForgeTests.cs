using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ForgeTests
{
	readonly RunningGame game;

	public ForgeTests(RunningGame game)
	{
		this.game = game;
	}

	static int Pieces(long equipmentId)
	{
		int count = 0;
		foreach (InventoryItemData item in DBManager.inst.GetInventory(BagType.Hero).GetMyItems())
			count += item.internalId == equipmentId ? 1 : 0;
		return count;
	}

	[Fact]
	public void ForgingAScrollPutsTheNewPieceInTheBag()
	{
		long scrolls = ItemBag.Instance.GetItemCount(3101);
		int pieces = Pieces(101);
		UIManager.inst.OpenDlg("Equipment/EquipmentForgeDlg", new EquipmentForgeDlg.Parameter { bagType = BagType.Hero, currentSelectInfoID = 1 }, true, true, true);
		EquipmentForgeBottom bottom = Object.FindObjectOfType<EquipmentForgeBottom>();
		Assert.True(bottom.forgeBtn.isEnabled);

		bottom.OnForgeBtnClick();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<EquipmentForgeSuccessfullyPopup>() != null, 20));
		Assert.Equal(pieces + 1, Pieces(101));
		Assert.Equal(scrolls - 1, ItemBag.Instance.GetItemCount(3101));
		Assert.Contains("\"action\":\"Blacksmith:combineEquip\",\"params\":{\"item_id\":3101}", game.Received());
		UIManager.inst.ClosePopup(Object.FindObjectOfType<EquipmentForgeSuccessfullyPopup>().ID);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void CombiningFragmentsMakesTheirScroll()
	{
		long scrolls = ItemBag.Instance.GetItemCount(3101);
		UIManager.inst.OpenDlg("Equipment/EquipmentTreasuryDlg", new EquipmentTreasuryDlg.Parameter { bagType = BagType.Hero, selcetedChipInfoID = 11 }, true, true, true);
		// The fragments' tab, as its button picks it.
		Object.FindObjectOfType<EquipmentTreasuryDlg>().tabBar.OnSelectedHandler(0);
		ScrollChipContent chips = Object.FindObjectOfType<ScrollChipContent>();

		chips.OnSynthesizeClick();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<ScrollChipSynthesizeSuccessfullyPopup>() != null, 20));
		Assert.Equal(scrolls + 1, ItemBag.Instance.GetItemCount(3101));
		Assert.Equal(0, ItemBag.Instance.GetItemCount(3201));
		UIManager.inst.ClosePopup(Object.FindObjectOfType<ScrollChipSynthesizeSuccessfullyPopup>().ID);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void SellingKnightFragmentsGivesTheirWood()
	{
		double wood = PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD);
		UIManager.inst.OpenDlg("Equipment/DragonKnightEquipmentTreasuryDialog", new EquipmentTreasuryDlg.Parameter { bagType = BagType.DragonKnight, selcetedChipInfoID = 31 }, true, true, true);
		Object.FindObjectOfType<EquipmentTreasuryDlg>().tabBar.OnSelectedHandler(0);
		Object.FindObjectOfType<ScrollChipContent>().OnSellClick();
		SellScrollChipPopup popup = Object.FindObjectOfType<SellScrollChipPopup>();

		popup.OnSellClick();
		Assert.True(RunningGame.RunFramesUntil(() => ItemBag.Instance.GetItemCount(3701) == 9, 20));
		Assert.Equal(wood + 10, PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD));
		Assert.Null(Object.FindObjectOfType<SellScrollChipPopup>());
		UIManager.inst.CloseDlg();
	}
}
