using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ScreenPathTests
{
	[Fact]
	public void AScreenThatOpensAPopupWhileItOpensStaysOpenUnderIt()
	{
		// The marksman board sends a player who has not unlocked it to the unlock prompt at once.
		UIManager.inst.OpenDlg("Marksman/MarksmanPickDlg", null, true);
		Assert.NotNull(Object.FindObjectOfType<CommonConfirmPopup>());
		Assert.True(Object.FindObjectOfType<MarksmanPickDlg>()._state.isStatesFocused);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheSpeedUpPopupListsTheHeldSpeedUpsAndUsesTheOneTapped()
	{
		SpeedUpPopUp popup = (SpeedUpPopUp)UIManager.inst.OpenPopup("SpeedUpPopup", new SpeedUpPopUp.Parameter { jobId = -1, speedupType = ItemBag.ItemType.speedup });
		Transform hour = popup.items.grid.transform.Find("shop_speedup_1h");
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
}
