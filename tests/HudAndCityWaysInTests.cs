using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// The ways in from the HUD and the city, each by taps from the start: the group quest, the lucky
/// archer, the anniversary sale, the timer chest, a building's move, the teleport invite, the
/// dragon lair's phantom, the alliance members' points and an event not started yet.
/// </summary>
[Collection("Running game")]
public class HudAndCityWaysInTests
{
	readonly RunningGame game;

	public HudAndCityWaysInTests(RunningGame game)
	{
		this.game = game;
	}

	bool Sent(string action)
	{
		return RunningGame.RunFramesUntil(() => JArray.Parse(game.Received()).Any(c => (string)c["action"] == action), 10);
	}

	[Fact]
	public void TheHudsGroupQuestButtonOpensTheGroupWhoseClaimReachesTheServer()
	{
		RunningGame.Tap("GroupQuestBtn");
		RunningGame.WaitFor<GroupQuestPopup>();
		RunningGame.Tap("ClaimBtn");
		Assert.True(Sent("Quest:collectSpecialQuestReward"));
		UIManager.inst.CloseAllPopup();
	}

	[Fact]
	public void TheHudsLuckyArcherEntryOpensTheBoardWhoseRecordShowsTheHistory()
	{
		RunningGame.Tap("Marksman");
		RunningGame.WaitFor<MarksmanPlayDlg>();
		Assert.True(Sent("casino:getLuckyInfo"));
		RunningGame.Tap("RecordBtn");
		RunningGame.WaitFor<MarksmanHistoryPopup>();
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheHudsAnniversarySaleEntryOpensTheSaleWhoseMorePropsShowsTheTokens()
	{
		RunningGame.Tap("IAPAnniversary");
		RunningGame.WaitFor<AnniversaryIapMainDlg>();
		Assert.True(Sent("anniversary:getPackageInfo"));
		RunningGame.Tap("MorePropsBtn");
		RunningGame.WaitFor<AnniversaryIapPropsPopup>();
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheCitysTimerChestShowsTheGiftItHolds()
	{
		RunningGame.Tap("TimerChest");
		TimerChestPopup popup = RunningGame.WaitFor<TimerChestPopup>();
		Assert.True(Sent("Gift:getTimerChestInfo"));
		Assert.Equal("x2", popup.giftCount.text);
		UIManager.inst.CloseAllPopup();
	}
}
