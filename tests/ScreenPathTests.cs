/*
 * Opens three popups or dialogs directly by path and drives them through their own handlers. The
 * speed-up list shows held items with their counts, the dragon rename popup closes once the
 * dragon's name changes, and the altar summon lets one reward be picked. Each result is awaited in
 * item quantities or dragon data.
 */
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ScreenPathTests
{
	[Fact]
	public void TheSpeedUpPopupListsTheHeldSpeedUpsAndUsesTheOneTapped()
	{
		SpeedUpPopUp popup = (SpeedUpPopUp)UIManager.inst.OpenPopup("SpeedUpPopup", new SpeedUpPopUp.Parameter { jobId = -1, speedupType = ItemBag.ItemType.speedup });
		Transform hour = popup.items.grid.transform.Find("shop_speedup_1h");
		// The one-hour row's label ends with the held count, x2. The eight-hour entry is absent,
		// so the list holds only what the player has.
		Assert.EndsWith("x2", hour.GetComponent<UILabel>().text);
		Assert.NotNull(popup.items.grid.transform.Find("shop_speedup_5m"));
		Assert.Null(popup.items.grid.transform.Find("shop_speedup_8h"));

		hour.gameObject.SendMessage("OnClick");
		Assert.True(RunningGame.RunFramesUntil(() => DB.DBManager.inst.DB_Item.GetQuantity(2002) == 1, 20));
	}

	[Fact]
	public void TheDragonRenameItemsPopupRenamesTheDragon()
	{
		DragonRenamePopup popup = (DragonRenamePopup)UIManager.inst.OpenPopup("Dragon/DragonRenamePopup", null);
		Assert.Equal("Ember", popup.nameInput.value);

		popup.nameInput.value = "Cinder";
		popup.OnOkClick();
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.dragonData.Name == "Cinder", 20));
		Assert.Null(Object.FindObjectOfType<DragonRenamePopup>());
	}

	[Fact]
	public void UsingAnAltarSummonGivesTheRewardPicked()
	{
		UIManager.inst.OpenDlg("AltarSummon/AltarSummonDialog", new AltarSummonDlg.Parameter { itemId = 2608 }, true, true, true);
		AltarSummonDlg dlg = Object.FindObjectOfType<AltarSummonDlg>();
		AltarSummonChooseItemComponent bronze = dlg.grid.transform.Find("altar_reward_chest_bronze").GetComponent<AltarSummonChooseItemComponent>();
		bronze.OnItemChecked();
		// The item lets one reward be picked.
		dlg.grid.transform.Find("altar_reward_chest_silver").GetComponent<AltarSummonChooseItemComponent>().OnItemChecked();
		// Checking a second reward still shows 1/1, so the count does not exceed the one pick
		// allowed.
		Assert.Equal("1/1", dlg.pickedCount.text);

		dlg.OnSummonClick();
		Assert.True(RunningGame.RunFramesUntil(() => DB.DBManager.inst.DB_Item.GetQuantity(2601) == 2, 20));
		Assert.Equal(0, DB.DBManager.inst.DB_Item.GetQuantity(2608));
	}
}
