/*
 * Drives settings and profile screens against the running game and its server: a gift code
 * exchange, the rating prompt, equipping from the profile, a moderator's mail and a subscription
 * purchase. Some tests check effects in the game's own data, such as item counts and open popups.
 * Others check the requests the game sent, by finding a JSON substring in game.Received(). Because
 * the collection shares one running game, the tests close their popups and dialogs before they
 * end.
 */
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class AccountScreenTests
{
	readonly RunningGame game;

	/// <summary>
	/// xUnit hands every test class in the "Running game" collection the same fixture instance.
	/// </summary>
	public AccountScreenTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void AGiftCodeExchangedFromTheSettingsPopupPutsItsItemsInTheBagOnce()
	{
		// Counts are compared to the count before the exchange, so items left by earlier tests do
		// not matter.
		long before = DBManager.inst.DB_Item.GetQuantity(2002);
		GiftExchangePopup popup = (GiftExchangePopup)UIManager.inst.OpenPopup("GiftExchange/GiftExchangePopup", null);
		// The spaces around the code must be trimmed. Otherwise the count would not rise by 10.
		popup.codeInput.value = " WELCOME2026 ";
		popup.OnExchangeBtnPressed();
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Item.GetQuantity(2002) == before + 10, 10));
		Assert.Null(Object.FindObjectOfType<GiftExchangePopup>());

		// The code is spent: a second exchange is refused and the popup stays open.
		popup = (GiftExchangePopup)UIManager.inst.OpenPopup("GiftExchange/GiftExchangePopup", null);
		popup.codeInput.value = "WELCOME2026";
		popup.OnExchangeBtnPressed();
		// The condition is never true, so this just runs one frame for the refusal to arrive. Its
		// result is ignored.
		RunningGame.RunFramesUntil(() => false, 1);
		Assert.Equal(before + 10, DBManager.inst.DB_Item.GetQuantity(2002));
		Assert.NotNull(Object.FindObjectOfType<GiftExchangePopup>());
		UIManager.inst.CloseAllPopup(null);
	}

	[Fact]
	public void RatingTheGameFromTheSettingsClosesThePromptAndAsksForTheCommentReward()
	{
		RecommendV2PopUp.Parameter data = new RecommendV2PopUp.Parameter();
		RecommendV2PopUp popup = (RecommendV2PopUp)UIManager.inst.OpenPopup("PlatformRateEntarncePopup1", data);
		Assert.False(popup.desc.gameObject.activeSelf);
		RunningGame.Tap("RateBtn");
		Assert.Null(Object.FindObjectOfType<RecommendV2PopUp>());
		// The request name is matched with its quotes, so a longer name that only contains it does
		// not count.
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains("\"gift:commentReward\""), 10));
	}

	[Fact]
	public void TappingAPieceOnTheProfilesEquipmentScreenWearsItInTheSlot()
	{
		PlayerEquipmentDialog.Parameter param = new PlayerEquipmentDialog.Parameter();
		param.equipmentType = HeroItemType.WEAPON;
		param.bagType = BagType.Hero;
		UIManager.inst.OpenDlg("PlayerProfile/PlayerEquipmentDlg", param, true, true, true);
		EquipmentRender[] tiles = Object.FindObjectOfType<PlayerEquipmentDialog>().grid.GetComponentsInChildren<EquipmentRender>();
		// Only item 302 is listed for the weapon slot of the hero bag, and it is not worn yet.
		Assert.Equal(new long[] { 302 }, System.Array.ConvertAll(tiles, t => t.componentData.itemId));
		Assert.False(tiles[0].equiped.activeSelf);

		tiles[0].OnClick();
		// The equip request must carry item_id 302 as a number, exactly as written.
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains(":equip\",\"params\":{\"item_id\":302}"), 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AModeratorsMailOfTheModeratorTypeLooksUpItsRecipientByName()
	{
		MailTypePopup popup = (MailTypePopup)UIManager.inst.OpenPopup("mail/MailTypePopup", null);
		popup.OnModMailBtnPressed();
		Assert.True(popup.modMailPage.activeSelf);
		// The padded name must go to the server trimmed, as "Lord1001".
		popup.recipientInput.value = " Lord1001 ";
		popup.contentInput.value = "Please mind the chat rules.";
		popup.OnSendBtnPressed();
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains("\"Player:getUserInfoByUsername\",\"params\":{\"username\":\"Lord1001\"}"), 10));
		UIManager.inst.CloseAllPopup(null);
	}

	[Fact]
	public void SubscribingFromTheSubscriptionOfferStartsAPurchaseThatEndsUnpaid()
	{
		SubscibePopup popup = (SubscibePopup)UIManager.inst.OpenPopup("SubscibePopup");
		Assert.True(popup.subscribeButton.gameObject.activeSelf);
		// Toasts of earlier tests that still wait are dropped.
		UIManager.inst.toast.Show(string.Empty, null, 0f, true);
		popup.OnSubscribeBtnPressed();
		// Waits up to 10 frames for the failed-purchase toast. The subscription stays inactive and
		// the button stays shown.
		Assert.True(RunningGame.RunFramesUntil(() => UIManager.inst.toast.label.text == Utils.XLAT("toast_iap_purchase_failed"), 10));
		Assert.False(SubscriptionSystem.Instance.IsActive());
		Assert.True(popup.subscribeButton.gameObject.activeSelf);
		UIManager.inst.CloseAllPopup(null);
	}
}
