/*
 * Checks ways into four screens: building on an empty plot, a profile equipment slot, the mail
 * recipient picker, and the own encampment's march detail. Shown waits up to 10 seconds for an
 * object of the type and fails with the type's name. Taps go through WorldMapTests.Tap, so each
 * target must be an active object found by name.
 */
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class WaysInTests
{
	public WaysInTests(RunningGame game)
	{
	}

	static T Shown<T>() where T : Object
	{
		T screen = null;
		Assert.True(RunningGame.RunFramesUntil(() => (screen = Object.FindObjectOfType<T>()) != null, 10), typeof(T).Name);
		return screen;
	}

	[Fact]
	public void AnEmptyPlotsTapPicksWhatToBuildOnItsSlotAndAPlotUnderABuildingTakesNone()
	{
		// Plot_2 has no object to tap, which is how a plot under a building takes no construction.
		Assert.Null(GameObject.Find("Plot_2"));
		WorldMapTests.Tap("Plot_8");
		// The "house" row is clicked by sending OnClick to it, the same message Tap sends.
		Shown<ConstructionSelectDlg>().rows.grid.transform.Find("house").gameObject.SendMessage("OnClick");
		// The house goes up on the plot, which hides under it.
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find("Plot_8") == null, 20));
		Assert.Null(Object.FindObjectOfType<ConstructionSelectDlg>());
	}

	[Fact]
	public void AnEquipmentSlotOfTheOwnProfileListsTheHerosPiecesOfItsType()
	{
		WorldMapTests.Tap("PlayerInfoBtn");
		Shown<PlayerProfileDlgDetail>();
		WorldMapTests.Tap("Slot_WEAPON");
		// The first EquipmentRender under the dialog's grid is the one checked.
		EquipmentRender tile = Shown<PlayerEquipmentDialog>().grid.GetComponentInChildren<EquipmentRender>();
		Assert.Equal(302, tile.componentData.itemId);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheComposersRecipientPickerFillsTheRecipientWithTheAllianceMemberPicked()
	{
		WorldMapTests.Tap("MailBtn");
		WorldMapTests.Tap("composeBtn");
		MailComposeDlg composer = Shown<MailComposeDlg>();
		WorldMapTests.Tap("RecipientBtn");
		Shown<MailSelectionPopup>();
		WorldMapTests.Tap("Members");
		// GameObject.Find returns one object, so the first member toggle found is the one picked.
		WorldMapTests.Tap("m_Toggle");
		WorldMapTests.Tap("ConfirmBtn");
		Assert.Null(Object.FindObjectOfType<MailSelectionPopup>());
		// The picked member's name is written into the recipient input once the popup closes.
		Assert.Equal("Lord1002", composer.m_RecipientInput.value);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheCircleOfTheOwnEncampmentShowsItsMarch()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_97_102");
		// The own encampment offers no attack; its view button opens the march detail, titled with
		// the owner and showing 50 troops.
		Assert.False(KingdomTouchCircle.Instance.attackButton.activeSelf);
		WorldMapTests.Tap("viewEncampButton");
		MarchDetailPopUp popup = Shown<MarchDetailPopUp>();
		Assert.Equal("Lord1001", popup.title.text);
		Assert.Equal("50", popup.troopsCount.text);
		UIManager.inst.CloseAllPopup();
		WorldMapTests.BackToTheCity();
	}
}
