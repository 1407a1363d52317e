/*
 * Each test reaches its screens only by tapping named objects through the statically imported Tap
 * and WaitFor, which run frames until the object exists. It then compares one label or count with
 * config rows or player data. Popups and dialogs are closed at the end, so the next test starts
 * again from the HUD. Server-bound actions are confirmed with game.Sent and by reading the params
 * of that action's last recorded call.
 */
using System.Linq;
using DB;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The screens behind the own profile, the settings, the talents, the quests and the dragon's
/// level-up, reached by taps as the player reaches them.
/// </summary>
[Collection("Running game")]
public class ProfileWayInTests
{
	readonly RunningGame game;

	public ProfileWayInTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheOwnProfileOffersTheNameTheMottoAndThePortraitToChange()
	{
		Tap("PlayerInfoBtn");
		Tap("RenameBtn");
		Assert.Equal(PlayerData.inst.userData.userName, WaitFor<PlayerProfileRenamePopup>().m_Input.value);
		UIManager.inst.CloseAllPopup();
		Tap("ChangeMottoBtn");
		Assert.Equal(PlayerData.inst.userData.signature, WaitFor<PlayerProfileChangeMottoPopup>().m_Input.value);
		UIManager.inst.CloseAllPopup();
		Tap("ChangePortraitBtn");
		Assert.Equal(8, WaitFor<PlayerProfileChangePortraitDlg>().portraits.Length);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheKingsProfileLeadsToTheKingdomTitlesAndTheRoyalGifts()
	{
		Tap("PlayerInfoBtn");
		Tap("nominateButton");
		KingdomTitleDlg titles = WaitFor<KingdomTitleDlg>();
		// The title dialog and the title info popup must both show the name of the first
		// WonderTitle config row.
		string first = ConfigManager.inst.DB_WonderTitle.GetRows()[0].Name;
		Assert.Equal(first, titles.titleName.text);
		Tap("titleIcon");
		Assert.Equal(first, WaitFor<KingdomTitleInfoPopup>().titleName.text);
		UIManager.inst.CloseAllPopup();
		// BackToPreDlg returns to the profile, where the gift button is tapped next.
		UIManager.inst.BackToPreDlg();

		Tap("btnSendWonderGift");
		WonderGiftDlg gifts = WaitFor<WonderGiftDlg>();
		// The grid must end up with one gift item per WonderPackage config row, and it may fill
		// over several frames, hence the wait.
		Assert.True(RunningGame.RunFramesUntil(() => gifts.grid.GetComponentsInChildren<WonderGiftItem>().Length == ConfigManager.inst.DB_WonderPackage.GetRows().Count, 10));
		Tap("historyButton");
		WaitFor<WonderGiftHistoryPopup>();
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AMembersProfileFromTheAlliancesMembersLetsTheKingSendThemARoyalGiftAndGiveThemATitle()
	{
		Tap("AllianceBtn");
		Tap("membersTab");
		Tap("Lord1002");
		PlayerProfileDlgDetail profile = WaitFor<PlayerProfileDlgDetail>();
		// The other-player view and its gift button must both be active before the gift button is
		// tapped.
		Assert.True(RunningGame.RunFramesUntil(() => profile.otherView.activeSelf && profile.btnSendWonderGift.gameObject.activeSelf, 10));
		Tap("btnSendWonderGift");
		WaitFor<WonderGiftDlg>();
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find("m_buttonSend") != null, 10));
		Tap("m_buttonSend");
		Assert.True(game.Sent("wonder:sendKingGiftPackage"));
		// The last call of the action is read because earlier tests in the shared collection may
		// have sent the same action.
		Assert.Equal(1002, (long)game.Calls("wonder:sendKingGiftPackage").Last()["params"]["target_uid"]);
		UIManager.inst.BackToPreDlg();

		// This tap is on the member's profile and opens the title dialog for that nominee; the
		// next tap of the same name sends the nomination.
		Tap("nominateButton");
		Assert.Equal("Lord1002", WaitFor<KingdomTitleDlg>().nomineeName.text);
		Tap("nominateButton");
		Assert.True(game.Sent("wonder:nominateTitle"));
		Assert.Equal(1002, (long)game.Calls("wonder:nominateTitle").Last()["params"]["target_uid"]);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheDragonsLevelUpLeadsToItsSkillsTendencyEmblemsHandbookAndSmelter()
	{
		// A dragon row that comes with a level not announced yet opens its level-up popup, as at the boot (which
		// announced level 2 already, its record stamped with the present time as the popup stamps it).
		DBManager.inst.DB_Stats.Update(Utils.Hash("uid", PlayerData.inst.uid, "name", "last_notify_dragon_level", "value", 1), (long)(NetServerTime.inst.UpdateTime * 1000));
		DBManager.inst.DB_Dragon.UpdateDatas(new System.Collections.ArrayList { Utils.Hash("uid", PlayerData.inst.uid, "level", 2, "xp", PlayerData.inst.dragonData.Xp + 1) }, DBManager.inst.LastServerTime);
		Tap("dragonSkillButton");
		WaitFor<DragonSkillDlg>();
		Tap("changeFormatButton");
		// The tendency popup's name label must match the description Utils derives from the
		// current dragon data.
		Assert.Equal(Utils.GetDragonTendencyDesc(PlayerData.inst.dragonData), WaitFor<DragonTendencySkillsPopup>().tendencyName.text);
		UIManager.inst.CloseAllPopup();

		Tap("configButton");
		WaitFor<DragonSkillConfigDialog>();
		Tap("composeButton");
		WaitFor<DragonEmblemComposeDialog>();
		Tap("handbookButton");
		Assert.NotEmpty(WaitFor<DragonEmblemHandbookPopup>().GetComponentsInChildren<DragonEmblemHandbookComponent>());
		UIManager.inst.CloseAllPopup();
		Tap("smeltButton");
		Assert.NotEmpty(WaitFor<DragonEmblemSmeltDialog>().GetComponentsInChildren<DragonEmblemSmeltPickSlot>());
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheTalentsResetTheQuestsDetailAndTheAccountsSwitchOpen()
	{
		Tap("TalentBtn");
		Tap("resetButton");
		// The expected name is derived in three steps: the hero skill reset shop entry gives an
		// item internal id, and that item's localized name is what the popup shows.
		Assert.Equal(ConfigManager.inst.DB_Items.GetItem(ConfigManager.inst.DB_Shop.GetShopData("shopitem_hero_skill_reset").Item_InternalId).LocName, WaitFor<UseOrBuyAndUseItemPopup>().itemName.text);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();

		Tap("QuestBtn");
		Tap("recommendQuest");
		QuestData2 quest = DBManager.inst.DB_Quest.RecommendQuest;
		// The details dialog's progress label must equal the present step's progress text of the
		// quest the quest table recommends.
		Assert.Equal(quest.Present.GetProgressContent(), WaitFor<QuestEmpireDetailsDlg>().progressLabel.text);
		UIManager.inst.CloseDlg();

		Tap("PlayerInfoBtn");
		Tap("SettingBtn");
		Tap("account");
		Tap("switchAccountButton");
		// The popup's rows, in grid order, must be named after each type AccountDialog shows, in
		// the same order.
		Assert.Equal(AccountDialog.ShownTypes().Select(t => t.ToString()), WaitFor<AccountSwitchPopup>().rows.grid.transform.Cast<Transform>().Select(r => r.name));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
