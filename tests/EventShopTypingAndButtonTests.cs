/*
 * Exercises the gift code, the dice score box, the alliance celebration, the time-limit and
 * festival events, the settings, the armory and forge, and the dragon emblems by tapping objects
 * by name from the HUD, as a player would. Results are awaited by running frames and are checked
 * against the item bag, the data tables or the request log. Toasts clears the toast before tapping
 * so that only the tapped object's text can pass. Most tests end with CloseAll, so the next test
 * starts from the bare HUD.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>The gift code's typing and the buttons of the events, the shops, the settings and the forge, from their ways in.</summary>
[Collection("Running game")]
public class EventShopTypingAndButtonTests
{
	readonly RunningGame game;

	public EventShopTypingAndButtonTests(RunningGame game)
	{
		this.game = game;
	}

	int TotalRankings()
	{
		// Counts the ranking requests of type "total" in the request log; [^}]* lets other params
		// come before "type" inside the same braces, so each request counts once.
		return System.Text.RegularExpressions.Regex.Matches(game.Received(), "\"action\":\"activity:getRankList\",\"params\":{[^}]*\"type\":\"total\"").Count;
	}

	/// <summary>Taps the object with no toast waiting, and whether the toast then shows the text.</summary>
	internal static bool Toasts(string name, string text)
	{
		// Showing an empty toast first clears the label, so text left by an earlier tap can't
		// satisfy the check below.
		UIManager.inst.toast.Show(string.Empty, null, 0f, true);
		Tap(name);
		return RunFramesUntil(() => UIManager.inst.toast.label.text == text, 5);
	}

	static void CloseAll()
	{
		// Popups close first so that CloseDlg then acts on the dialog under them.
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	static void OpenGiftExchange()
	{
		// The gift exchange is reached only through the player info and its settings, so all three
		// taps are needed.
		Tap("PlayerInfoBtn");
		Tap("SettingBtn");
		Tap("gift_exchange");
		WaitFor<GiftExchangePopup>();
	}

	[Fact]
	public void AnEmptyGiftCodeSendsNothing()
	{
		OpenGiftExchange();
		// The check count is taken before the tap; an unchanged count afterwards shows that the
		// empty code sent no request.
		int checks = game.Calls("Gift:checkSecretGift").Length;
		Assert.True(Toasts("exchangeBtn", Utils.XLAT("toast_gift_exchange_no_code")));
		Assert.Equal(checks, game.Calls("Gift:checkSecretGift").Length);
		CloseAll();
	}

	[Fact]
	public void AGiftCodeTypedInTheSettingsGivesFragmentsThatTheArmoryCombinesAndShows()
	{
		OpenGiftExchange();
		long chips = ItemBag.Instance.GetItemCount(3201);
		Type("codeInput", "FORGE2026");
		Assert.Equal("FORGE2026", WaitFor<GiftExchangePopup>().codeInput.label.text);
		Tap("exchangeBtn");
		// The code gives 10 fragments of item 3201, counted from the number held before.
		Assert.True(RunFramesUntil(() => ItemBag.Instance.GetItemCount(3201) == chips + 10, 10));
		Assert.Contains("\"action\":\"Gift:acceptSecretGift\",\"params\":{\"code\":\"FORGE2026\"}", game.Received());
		CloseAll();

		Tap("forge");
		Tap("CircleMenu_armory");
		Tap("ScrollChipTab");
		Tap("synthesizeBtn");
		WaitFor<ScrollChipSynthesizeSuccessfullyPopup>();
		Tap("viewBtn");
		// The scroll content may not exist yet, so it is checked for null before its current item,
		// 3101, is read.
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<ScrollContent>() != null && Object.FindObjectOfType<ScrollContent>().content.current.scrollInfo.itemID == 3101, 5));
		CloseAll();
	}

	[Fact]
	public void TheForgeLeadsBackToTheArmory()
	{
		Tap("forge");
		Tap("CircleMenu_armory");
		Tap("ScrollTab");
		Tap("GoForgeBtn");
		WaitFor<EquipmentForgeDlg>();
		Tap("gotoBtn");
		WaitFor<EquipmentTreasuryDlg>();
		// Going to the armory closes the forge, so no forge dialog may be left behind.
		Assert.Null(Object.FindObjectOfType<EquipmentForgeDlg>());
		CloseAll();
	}

	[Fact]
	public void TheDicesScoreBoxExchangesThePickedRewardAndAsksForOneFirst()
	{
		Tap("Dice");
		Tap("ScoreBtn");
		WaitFor<DicePointExchangePopup>();
		int exchanges = game.Calls("casino:exchangeCrapsReward").Length;
		// With no reward picked, the button only toasts and sends no exchange, which the next line
		// checks.
		Assert.True(Toasts("button", I2.Loc.ScriptLocalization.Get("tavern_dice_choose_reward_title")));
		Assert.Equal(exchanges, game.Calls("casino:exchangeCrapsReward").Length);

		long rewards = ItemBag.Instance.GetItemCount(2601);
		// Picking the first reward lets the same button exchange it for one item 2601.
		Tap("UIRewards0");
		Tap("button");
		Assert.True(RunFramesUntil(() => ItemBag.Instance.GetItemCount(2601) == rewards + 1, 10));
		Assert.Equal(exchanges + 1, game.Calls("casino:exchangeCrapsReward").Length);
		CloseAll();
	}

	[Fact]
	public void TheCelebrationsCurrenciesShowTheirTipsAndAChestIsCollected()
	{
		MailReadTests.TapMail("Report", "Mail_25");
		Tap("bottomButton");
		WaitFor<ValhallaAllianceCelebrationDlg>();
		Assert.True(Toasts("_textureSacrificePrestige", Utils.XLAT("item_alliance_hero_honor_name") + "\n" + Utils.XLAT("item_alliance_hero_honor_description")));
		Assert.True(Toasts("_textureSacrificeCrystal", Utils.XLAT("item_alliance_hero_hall_crystals_name") + "\n" + Utils.XLAT("item_alliance_hero_hall_crystals_description")));

		// A chest can be tapped only with a servant, so one is summoned when the alliance has
		// none.
		if (PlayerData.inst.allianceData.servantId == 0)
		{
			Tap("SummonBtn");
			Tap("summonButton");
			Assert.True(RunFramesUntil(() => PlayerData.inst.allianceData.servantId > 0, 10));
		}
		Tap("_textureBoxStatus");
		WaitFor<ValhallaAllianceCelebrationRewardPopup>();
		Tap("_buttonCollect");
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<ValhallaAllianceCelebrationRewardPopup>() == null, 10));
		// Single demands exactly one claimed chest after the collect.
		Assert.Single(DBManager.inst.DB_UserAllianceCelebration.Get(PlayerData.inst.uid).ClaimedChest);
		CloseAll();
	}

	[Fact]
	public void AnAllianceWithNoServantUnlocksAndCollectsTheCelebrationsChestsByTheDefaultScores()
	{
		AllianceData alliance = PlayerData.inst.allianceData;
		UserAllianceCelebrationData self = DBManager.inst.DB_UserAllianceCelebration.Get(PlayerData.inst.uid, PlayerData.inst.allianceId);
		long servant = alliance.servantId;
		List<int> claimed = self.ClaimedChest;
		// The shared alliance and player rows are changed here and restored in the finally block,
		// so the other tests see the servant and the claims again even when an assertion fails.
		alliance.servantId = 0;
		self.ClaimedChest = new List<int>();
		try
		{
			// celebration_default: the alliance's points pass the first chest's 100, and the player's 10 its 10.
			Assert.True(ValhallaPayload.Instance.IsCelebrationRewardUnlocked(1));
			Assert.True(ValhallaPayload.Instance.IsCelebrationRewardCollectable(1));
		}
		finally
		{
			alliance.servantId = servant;
			self.ClaimedChest = claimed;
		}
	}

	[Fact]
	public void TheTimeLimitEventsOverallTabShowsAllRewardsAndTheStrongestHistory()
	{
		Tap("ActivityBtn");
		Tap("Event_TimeLimit");
		Tap("Tab_2");
		Tap("AllRewardBtn");
		WaitFor<TimeLimitAllRewardPopup>();
		UIManager.inst.CloseAllPopup();
		// The count is taken after the rewards popup closes, so only the history button's request
		// adds one.
		int totals = TotalRankings();
		Tap("StrongestHistoryBtn");
		WaitFor<TimeLimitActivityRankPopup>();
		Assert.True(RunFramesUntil(() => TotalRankings() == totals + 1, 10));
		CloseAll();
	}

	[Fact]
	public void TheFestivalsShopListsItsGoodsAndGoesBackToTheEntrance()
	{
		Tap("ActivityBtn");
		ActivityMainDlg hub = WaitFor<ActivityMainDlg>();
		// A touch waits for the hub's refresh on showing, as it would go to its blocker.
		RunFramesUntil(() => !WorldBossActivityPayload.Instance.NeedToRefreshActivityMainDlg && !UIManager.inst.HasSystemBlocker, 10);
		Tap("Event_Festival_1");
		Tap("ShopBtn");
		// The festival shop lists two goods once its data has arrived.
		Assert.True(RunFramesUntil(() => hub.festivalShop.group.Icons.Count == 2, 10));
		Tap("BackBtn");
		Assert.True(hub.festivalEntrance.gameObject.activeSelf);
		Assert.False(hub.festivalShop.gameObject.activeSelf);
		CloseAll();
	}

	[Fact]
	public void AMailsValorCoinShowsItsTip()
	{
		MailReadTests.TapMail("System", "Mail_3");
		Assert.True(Toasts("rewardImage", ValhallaPayload.Instance.ValorCoinName + "\n" + Utils.XLAT("item_alliance_hero_coin_description")));
		CloseAll();
	}

	[Fact]
	public void TheTermsOfServiceGoBack()
	{
		Tap("PlayerInfoBtn");
		Tap("SettingBtn");
		Tap("term_of_services");
		WaitFor<TermsOfServiceDialog>();
		Tap("BackBtn");
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<TermsOfServiceDialog>() == null, 5));
		CloseAll();
	}

	[Fact]
	public void ASetEmblemsEnhanceLeadsToTheEmblemsAndItIsTakenOutAgain()
	{
		// A dragon row that comes with a level not announced yet opens its level-up popup, as at the boot.
		DBManager.inst.DB_Stats.Update(Utils.Hash("uid", PlayerData.inst.uid, "name", "last_notify_dragon_level", "value", 1), (long)(NetServerTime.inst.UpdateTime * 1000));
		// One more xp than held, with level 2, makes the row newer than the announced level 1.
		DBManager.inst.DB_Dragon.UpdateDatas(new System.Collections.ArrayList { Utils.Hash("uid", PlayerData.inst.uid, "level", 2, "xp", PlayerData.inst.dragonData.Xp + 1) }, DBManager.inst.LastServerTime);
		Tap("dragonSkillButton");
		Tap("configButton");
		Tap("SpriteFrame");
		WaitFor<DragonEmblemInsetPopup>();
		Tap("m_Toggle");
		Tap("EmbedBtn");
		// Slot 0 holds emblem 4101 once the embed reply is applied.
		Assert.True(RunFramesUntil(() => PlayerData.inst.dragonData.EmblemItemIDList[0] == 4101, 10));

		Tap("SpriteFrame");
		WaitFor<DragonEmblemRemovePopup>();
		Tap("ButtonEnhance");
		WaitFor<DragonEmblemComposeDialog>();
		// Back from the compose dialog returns to the emblems, where the frame is tapped again to
		// reach the removal.
		Tap("buttonBack");
		Tap("SpriteFrame");
		Tap("ButtonRemove");
		// Slot 0 is empty again once the removal is applied.
		Assert.True(RunFramesUntil(() => PlayerData.inst.dragonData.EmblemItemIDList[0] == 0, 10));
		CloseAll();
	}
}
