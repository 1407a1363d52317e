/*
 * Forges a scroll into equipment, combines fragments into a scroll and sells knight fragments,
 * tapping the armory by object names or calling dialog handlers directly. Counts taken before each
 * action are compared with the bag afterwards, and the forge test also checks the request text.
 */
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

	static void Tap(string name)
	{
		// GameObject.Find returns null when no active object has the name, so a missing button
		// fails the test with an exception.
		GameObject.Find(name).SendMessage("OnClick");
	}

	static int Pieces(long equipmentId)
	{
		// Counts the hero bag's items whose internalId matches, so two copies of a piece count as
		// 2.
		int count = 0;
		foreach (InventoryItemData item in DBManager.inst.GetInventory(BagType.Hero).GetMyItems())
			count += item.internalId == equipmentId ? 1 : 0;
		return count;
	}

	[Fact]
	public void ForgingAScrollPutsTheNewPieceInTheBag()
	{
		long scrolls = ItemBag.Instance.GetItemCount(3103);
		// Counted before forging so that exactly one new piece of 103 can be checked.
		int pieces = Pieces(103);
		// The armory's scroll tab selects the best scroll first: 3103, whose piece the hero lacks, so it leads to the forge.
		Tap("forge");
		Tap("CircleMenu_armory");
		Tap("ScrollTab");
		Tap("GoForgeBtn");
		EquipmentForgeBottom bottom = Object.FindObjectOfType<EquipmentForgeDlg>().content.info.bottom;
		Assert.True(bottom.forgeBtn.isEnabled);

		Tap("forgeBtn");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<EquipmentForgeSuccessfullyPopup>() != null, 20));
		Assert.Equal(pieces + 1, Pieces(103));
		// Forging uses up one scroll 3103.
		Assert.Equal(scrolls - 1, ItemBag.Instance.GetItemCount(3103));
		Assert.Contains("\"action\":\"Blacksmith:combineEquip\",\"params\":{\"item_id\":3103}", game.Received());
		UIManager.inst.ClosePopup(Object.FindObjectOfType<EquipmentForgeSuccessfullyPopup>().ID);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void CombiningFragmentsMakesTheirScroll()
	{
		long scrolls = ItemBag.Instance.GetItemCount(3101);
		Tap("forge");
		Tap("CircleMenu_armory");
		Tap("ScrollChipTab");

		Tap("synthesizeBtn");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<ScrollChipSynthesizeSuccessfullyPopup>() != null, 20));
		Assert.Equal(scrolls + 1, ItemBag.Instance.GetItemCount(3101));
		// Combining uses every fragment 3201 held.
		Assert.Equal(0, ItemBag.Instance.GetItemCount(3201));
		UIManager.inst.ClosePopup(Object.FindObjectOfType<ScrollChipSynthesizeSuccessfullyPopup>().ID);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void SellingKnightFragmentsGivesTheirWood()
	{
		double wood = PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD);
		UIManager.inst.OpenDlg("Equipment/DragonKnightEquipmentTreasuryDialog", new EquipmentTreasuryDlg.Parameter { bagType = BagType.DragonKnight, selcetedChipInfoID = 31 }, true, true, true);
		// Tab 0 must be selected before the fragment content can be found.
		Object.FindObjectOfType<EquipmentTreasuryDlg>().tabBar.OnSelectedHandler(0);
		Object.FindObjectOfType<ScrollChipContent>().OnSellClick();
		SellScrollChipPopup popup = Object.FindObjectOfType<SellScrollChipPopup>();

		popup.OnSellClick();
		// Fragment 3701 drops to 9 once the sale reply is applied.
		Assert.True(RunningGame.RunFramesUntil(() => ItemBag.Instance.GetItemCount(3701) == 9, 20));
		// The sale gives 10 wood over the amount read before.
		Assert.Equal(wood + 10, PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD));
		Assert.Null(Object.FindObjectOfType<SellScrollChipPopup>());
		UIManager.inst.CloseDlg();
	}
}
