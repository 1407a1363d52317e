/*
 * Plays the custom lottery through its screens and its payload: picking one reward per rank,
 * drawing every cell of the board, claiming top-up draws, and the daily quests behind the
 * free-reward popup. LastPick reads the game's sent requests to recover the ids of the most recent
 * pick. The second test uses it also when the board was picked before it started. Each test closes
 * what it opened, so the HUD is on top for the next.
 */
using System.Collections.Generic;
using System.Linq;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class LotteryDiyTests
{
	readonly RunningGame game;

	public LotteryDiyTests(RunningGame game)
	{
		this.game = game;
	}

	JToken LastPick()
	{
		// Received is parsed as a JSON array of calls; the last casino:lotteryPick call wins, and
		// null is returned when none has been sent.
		return JArray.Parse(game.Received()).LastOrDefault(c => (string)c["action"] == "casino:lotteryPick");
	}

	[Fact]
	public void PickingARewardOfEachRankSendsTheChosenIdsAndOpensTheBoard()
	{
		LotteryDiyPayload.Instance.ShowFirstLotteryScene();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<LotteryDiyPickDlg>() != null, 10));
		LotteryDiyPickDlg dlg = Object.FindObjectOfType<LotteryDiyPickDlg>();
		List<long> chosen = new List<long>();
		for (int rank = 1; rank <= 3; rank++)
		{
			// Grids are numbered from zero while ranks start at one, so rank 1 uses rankGrids[0].
			LotteryDiyItemRenderer[] pool = dlg.rankGrids[rank - 1].GetComponentsInChildren<LotteryDiyItemRenderer>();
			Assert.Equal(LotteryDiyPayload.Instance.LotteryData.GetRewardNumByRank(rank), pool.Length);
			// Takes the id at the same index as the last renderer, which holds only while the grid
			// lists a rank's rewards in RewardData order.
			chosen.Add(LotteryDiyPayload.Instance.LotteryData.LotteryRewards[rank].RewardData[pool.Length - 1].id);
			pool[pool.Length - 1].OnItemClicked();
		}
		Assert.Equal(3, dlg.pickedGrid.GetComponentsInChildren<LotteryDiyItemRenderer>().Length);

		dlg.OnConfirmButtonClicked();
		Object.FindObjectOfType<LotteryDiyConfirmPopup>().OnOkayBtnPressed();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<LotteryDiyPlayDlg>() != null, 10));
		// The sent ids are sorted before comparing while chosen stays in rank order, so the
		// assertion expects the chosen ids to ascend with rank.
		Assert.Equal(chosen, LastPick()["params"]["ids"].Select(t => (long)t).OrderBy(id => id));
		Assert.Equal(3, Object.FindObjectOfType<LotteryDiyPlayDlg>().grid.GetComponentsInChildren<LotteryDiyItemRenderer>().Length);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void DrawingTheBoardGivesThePickedRewardsForEachStepsChips()
	{
		LotteryDiyPayload.Instance.ShowFirstLotteryScene();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<LotteryDiyPickDlg>() != null || Object.FindObjectOfType<LotteryDiyPlayDlg>() != null, 10));
		// Starts from a picked board: if the pick screen opened, the first reward of each rank is
		// picked straight through the payload, and the play dialog is opened by hand.
		if (Object.FindObjectOfType<LotteryDiyPickDlg>() != null)
		{
			LotteryDiyBaseData data = LotteryDiyPayload.Instance.LotteryData;
			bool picked = false;
			LotteryDiyPayload.Instance.PickRewards(data.LotteryRewards.Values.Select(r => r.RewardData[0].id).ToList(), (ret, reply) => picked = ret);
			Assert.True(RunningGame.RunFramesUntil(() => picked, 10));
			UIManager.inst.CloseDlg();
			UIManager.inst.OpenDlg("LotteryDiy/LotteryDiyPlayDlg");
		}
		// These ids come from the last pick sent in this run, whether made just above or earlier.
		long[] pickedIds = LastPick()["params"]["ids"].Select(t => (long)t).ToArray();
		LotteryDiyPlayDlg dlg = Object.FindObjectOfType<LotteryDiyPlayDlg>();
		LotteryDiyBaseData lottery = LotteryDiyPayload.Instance.LotteryData;
		for (int index = 1; index <= pickedIds.Length; index++)
		{
			long chips = lottery.SpendItemCount;
			long cost = lottery.GetSpendNumberByIndex(index);
			dlg.grid.GetComponentsInChildren<LotteryDiyItemRenderer>()[index - 1].OnItemClicked();
			LotteryDiyBaseData.RewardData reward = null;
			// The lambda stores the reward it read, so the checks below use the one that turned
			// out open.
			Assert.True(RunningGame.RunFramesUntil(() => (reward = lottery.GetRewardDataByIndex(index)) != null && reward.isOpen, 10));
			Assert.Contains(reward.id, pickedIds);
			// Each step costs its own chip price and gives chips back only when the reward is the
			// spend item: with 10 chips, a cost of 2 and a reward of 3 chips, the count must end
			// at 11.
			Assert.Equal(chips - cost + (reward.itemId == lottery.SpendItem ? reward.number : 0), lottery.SpendItemCount);
			Assert.True(DBManager.inst.DB_Item.GetQuantity(reward.itemId) >= reward.number);
		}
		// The board is all drawn: the next round is picked.
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<LotteryDiyPickDlg>() != null, 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ClaimingTheTopUpDrawsShowsTheDrawsClaimedAndLeavesNoneToClaim()
	{
		LotteryDiyBaseData lottery = LotteryDiyPayload.Instance.LotteryData;
		LotteryDiyPayload.Instance.Initialize();
		// Waits for Initialize to fill the gold step, which also keeps the division below off
		// zero.
		Assert.True(RunningGame.RunFramesUntil(() => lottery.GetItemGold > 0, 10));
		// Draws earned per full gold step minus those already claimed: 300 gold at 100 per step
		// and 2 draws per step, with 1 claimed, gives 300 / 100 * 2 - 1 = 5.
		long claimable = lottery.CurrentGold / lottery.GetItemGold * lottery.GetItemGoldNumber - lottery.GoldClaimNumber;
		Assert.True(claimable > 0);
		LotteryDiyFreeRewardPopup popup = (LotteryDiyFreeRewardPopup)UIManager.inst.OpenPopup("LotteryDiy/LotteryDiyFreeRewardPopup");
		RunningGame.Tap("topupClaimButton");
		Assert.True(RunningGame.RunFramesUntil(() => !popup.topupClaimButton.gameObject.activeSelf, 10));
		Assert.Equal(claimable, RewardsCollectionAnimator.Instance.items.Single().count);
		popup.OnCloseBtnPressed();
	}

	[Fact]
	public void TheDailyActivitiesPopupListsTheDailyQuests()
	{
		UIManager.inst.OpenPopup("LotteryDiy/LotteryDiyFreeRewardPopup");
		RunningGame.Tap("dailyRewardGotoButton");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<DailyActiviesPopup>() != null, 10));
		DailyActiviesPopup popup = Object.FindObjectOfType<DailyActiviesPopup>();
		QuestItemRenderer[] rows = popup.grid.GetComponentsInChildren<QuestItemRenderer>();
		// Rows must follow the daily quests in the same order; NotEmpty then keeps two empty lists
		// from passing.
		Assert.Equal(DBManager.inst.DB_Quest.DailyQuests.Select(q => q.QuestID), rows.Select(r => r.QuestID));
		Assert.NotEmpty(rows);
		Assert.Equal(DBManager.inst.DB_DailyActives.CurrentPoint.ToString(), popup.pointText.text);
		popup.OnCloseBtnPressed();
	}

	[Fact]
	public void ClaimingADoneDailyQuestSendsTheDailyCallAndTakesItsRowAndGivesItsItem()
	{
		DailyActiviesPopup popup = (DailyActiviesPopup)UIManager.inst.OpenPopup("DailyActivy/DailyActiviesPopup");
		// First throws when no row's quest has status 1, the state this test treats as done.
		QuestItemRenderer done = popup.grid.GetComponentsInChildren<QuestItemRenderer>().First(r => DBManager.inst.DB_Quest.Get(r.QuestID).Status == 1);
		long questId = done.QuestID;
		QuestInfo info = ConfigManager.inst.DB_Quest.GetData(questId);
		long held = DBManager.inst.DB_Item.GetQuantity(info.Reward_ID_1);

		Program.Click(done.claimButton.gameObject);
		// A claimed quest leaves the quest DB, and that is taken as the sign that the claim went
		// through.
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Quest.Get(questId) == null, 10));
		Assert.DoesNotContain(popup.grid.GetComponentsInChildren<QuestItemRenderer>(), r => r.QuestID == questId);
		Assert.Equal(held + info.Reward_Value_1, DBManager.inst.DB_Item.GetQuantity(info.Reward_ID_1));
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "Quest:collectDailyQuestReward" && (long)c["params"]["quest_id"] == questId);
		popup.OnCloseBtnPressed();
	}
}
