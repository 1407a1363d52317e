/*
 * Uses the wish well and the lucky archer board through their dialogs and checks client state and
 * server traffic. For the well, it records gems and city food, wishes for food, and expects one
 * gem fewer and food raised by the level 1 amount. For the archer, it shoots the first reward and
 * checks arrows spent, the item given, and a casino:luckyOpen message. game.Received() is parsed
 * as a JSON array of messages with action and params.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class WishWellAndMarksmanTests
{
	readonly RunningGame game;

	public WishWellAndMarksmanTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void AWishAtTheWishWellReachesTheServerAndAddsTheLevelsFoodToTheCity()
	{
		UIManager.inst.OpenDlg("WishWell/WishWellDlg");
		WishWellDlg dlg = Object.FindObjectOfType<WishWellDlg>();
		// Waiting for gems above zero is also the wait for the well's data to load.
		Assert.True(RunningGame.RunFramesUntil(() => WishWellPayload.Instance.gems > 0, 10));
		int gems = WishWellPayload.Instance.gems;
		double food = PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD);
		Assert.Equal(ConfigManager.inst.DB_WishWell.GetWishWellDataByLevel(1).Food.ToString(), dlg.foodLabel.text);

		dlg.OnFoodClicked();
		// Waiting for the gem count to drop by one means the wish's reply has been applied.
		Assert.True(RunningGame.RunFramesUntil(() => WishWellPayload.Instance.gems == gems - 1, 10));
		// Food must rise by exactly the level 1 Food value, compared as doubles.
		Assert.Equal(food + ConfigManager.inst.DB_WishWell.GetWishWellDataByLevel(1).Food, PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD));
		Assert.Equal((gems - 1).ToString(), dlg.gemsLabel.text);
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "Wishing:wish" && (string)c["params"]["resource"] == "food");
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ShootingARewardOfTheLuckyArcherBoardSpendsTheStepsArrowsAndGivesItsItem()
	{
		MarksmanPayload.Instance.ShowFirstMarksmanScene();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<MarksmanPlayDlg>() != null, 10));
		MarksmanRewardItemRenderer[] board = Object.FindObjectOfType<MarksmanPlayDlg>().itemRoot.GetComponentsInChildren<MarksmanRewardItemRenderer>();
		// The board shows one renderer per reward in the current data.
		Assert.Equal(MarksmanPayload.Instance.TempMarksmanData.RewardDataList.Count, board.Length);
		long arrows = MarksmanPayload.Instance.TempMarksmanData.PropsCount;
		int cost = MarksmanPayload.Instance.NeedPropsCount2Shot;
		LuckyArcherRewardsInfo reward = board[0].RewardData.Info;
		long held = DB.DBManager.inst.DB_Item.GetQuantity(reward.itemId);

		// The reward is clicked through its UIEventListener's onClick, not through SendMessage.
		UIEventListener.Get(board[0].gameObject).onClick(board[0].gameObject);
		Assert.True(RunningGame.RunFramesUntil(() => MarksmanPayload.Instance.CurrentShotStep == 2, 10));
		// Arrows fall by the shot cost, and rise again by the reward's value if the reward is the
		// arrow item. For example, 10 arrows at a cost of 2 leave 8, or 13 if the reward gives 5
		// arrows.
		Assert.Equal(arrows - cost + (reward.itemId == MarksmanPayload.Instance.TempMarksmanData.PropsId ? reward.value : 0), MarksmanPayload.Instance.TempMarksmanData.PropsCount);
		Assert.True(DB.DBManager.inst.DB_Item.GetQuantity(reward.itemId) > held);
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "casino:luckyOpen");
		UIManager.inst.CloseDlg();
	}
}
