/*
 * Opens the dice and the custom lottery from their HUD buttons and walks through their popups,
 * using MailWayInTests' tap and wait helpers. Closes taps a button and then waits up to five
 * frames for the popup type to disappear. The dice test rolls ten at a time until the chips run
 * short, then gives the game chips the server refuses, to check that the button comes back. The
 * lottery test first draws out any board left by an earlier run before it picks rewards.
 */
using System.Collections;
using System.Linq;
using DB;
using UI;
using UnityEngine;
using Xunit;

/// <summary>The dice and the custom lottery, from their entries on the public HUD.</summary>
[Collection("Running game")]
public class EventWayInTests
{
	/// <summary>
	/// The shared game is taken only so the collection can supply it; nothing is kept.
	/// </summary>
	public EventWayInTests(RunningGame game)
	{
	}

	static void Tap(string name)
	{
		MailWayInTests.Tap(name);
	}

	static T Shown<T>() where T : Object
	{
		return MailWayInTests.Shown<T>();
	}

	static void Closes<T>(string button) where T : Object
	{
		Tap(button);
		// The type's name is the failure message, which tells which popup stayed open.
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<T>() == null, 5), typeof(T).Name);
	}

	[Fact]
	public void TheDiceShowItsRewardsItsScoreBoxesAndItsFreeChipsWhichLeadToTheDailyActivities()
	{
		Tap("Dice");
		Assert.Equal(6, Shown<DicePlayDlg>().GetComponentsInChildren<DiceRewardSlot>().Length);
		Tap("RewardViewBtn");
		Assert.Equal(6, Shown<DiceAllRewardPopup>().GetComponentsInChildren<DiceRewardSlot>().Length);
		Closes<DiceAllRewardPopup>("CloseBtn");
		Tap("ScoreBtn");
		Assert.Equal(3, Shown<DicePointExchangePopup>().GetComponentsInChildren<DicePointsBoxSlot>().Length);
		Closes<DicePointExchangePopup>("CloseBtn");
		Tap("FreeRewardBtn");
		Shown<DiceFreeRewardPopup>();
		Tap("dailyRewardGotoButton");
		Assert.NotEmpty(Shown<DailyActiviesPopup>().grid.GetComponentsInChildren<QuestItemRenderer>());
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void RollingTheDiceTenTimesShowsTheTenResultsUntilTheChipsRunShortThenOffersMore()
	{
		Tap("Dice");
		Shown<DicePlayDlg>();
		int rolls = 0;
		// Each pass spends DiceTenCost chips, so the loop ends when fewer than that are left.
		while (DicePayload.Instance.HasEnoughProps2PlayTen)
		{
			long chips = DicePayload.Instance.TempDiceData.PropsCount;
			Tap("_buttonPlayTen");
			Assert.Equal(10, Shown<DiceTenWinPopup>().GetComponentsInChildren<DiceRewardSlot>().Length);
			Assert.Equal(chips - DicePayload.Instance.DiceTenCost, DicePayload.Instance.TempDiceData.PropsCount);
			Closes<DiceTenWinPopup>("CloseBtn");
			rolls++;
		}
		// At least one roll must have happened, or the ten-roll path was never tested.
		Assert.NotEqual(0, rolls);
		Tap("_buttonPlayTen");
		// The second label of the confirm popup carries the insufficient-chips text.
		Assert.Equal("tavern_dice_insufficient_chips_description", Shown<CommonConfirmPopup>().GetComponentsInChildren<UILabel>()[1].text);
		Closes<CommonConfirmPopup>("CloseBtn");
		// Chips the game counts but the server does not hold: the refused ten rolls free the button again.
		DBManager.inst.DB_Item.UpdateDatas(new ArrayList { Utils.Hash("item_id", DicePayload.Instance.TempDiceData.PropsId, "quantity", DicePayload.Instance.DiceTenCost) }, DBManager.inst.LastServerTime);
		UIButton ten = GameObject.Find("_buttonPlayTen").GetComponent<UIButton>();
		Tap("_buttonPlayTen");
		// The button is disabled while the request is pending.
		Assert.False(ten.isEnabled);
		// After the refusal the button is enabled again and no win popup has opened.
		Assert.True(RunningGame.RunFramesUntil(() => ten.isEnabled && Object.FindObjectOfType<DiceTenWinPopup>() == null, 10));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheLotterysPicksAreConfirmedAndItsHistoryAndFreeDrawsLeadToTheDailyActivities()
	{
		Tap("LotteryDiy");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<LotteryDiyDlg>() != null, 10));
		LotteryDiyBaseData lottery = LotteryDiyPayload.Instance.LotteryData;
		// A board left by an earlier round is drawn out first: the screen then goes back to picking.
		while (Object.FindObjectOfType<LotteryDiyPlayDlg>() != null)
		{
			// Takes the id of the first unopened cell; each pass opens one until the board is
			// done.
			long closed = lottery.LotteryPrevItemDict.Values.First(r => !r.isOpen).id;
			Tap("Picked_" + closed);
			// The loop goes on when the cell opens, or stops when the board closes because it was
			// the last.
			Assert.True(RunningGame.RunFramesUntil(() => lottery.LotteryPrevItemDict.Values.Any(r => r.id == closed && r.isOpen) || Object.FindObjectOfType<LotteryDiyPlayDlg>() == null, 10));
		}
		Shown<LotteryDiyPickDlg>();
		Tap("HistoryBtn");
		Shown<LotteryDiyHistoryPopup>();
		Closes<LotteryDiyHistoryPopup>("CloseBtn");

		foreach (LotteryDiyBaseData.LotteryDiyReward rank in lottery.LotteryRewards.Values)
			Tap("Reward_" + rank.RewardData[0].id);
		Tap("confirmButton");
		Shown<LotteryDiyConfirmPopup>();
		Tap("OkayBtn");
		// The play board shows one cell for each rank picked.
		Assert.Equal(lottery.LotteryRewards.Count, Shown<LotteryDiyPlayDlg>().grid.GetComponentsInChildren<LotteryDiyItemRenderer>().Length);

		Tap("FreeRewardBtn");
		Shown<LotteryDiyFreeRewardPopup>();
		Tap("dailyRewardGotoButton");
		Shown<DailyActiviesPopup>();
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
