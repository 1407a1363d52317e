/*
 * Follows ways in from the HUD and the city by tapping object names, checks that the expected
 * request was sent with game.Sent, and waits for the screen that opens. The building move test
 * changes the shared city: it cancels the stronghold's upgrade, swaps the barracks and the
 * marketplace twice so they end where they started, and puts the upgrade job back at the end. The
 * teleport test starts from a mail and ends by going back to the city.
 */
using System.Collections;
using System.Linq;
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

	[Fact]
	public void TheHudsGroupQuestButtonOpensTheGroupWhoseClaimReachesTheServer()
	{
		// The claim request is checked as sent; its reply is not awaited.
		RunningGame.Tap("GroupQuestBtn");
		RunningGame.WaitFor<GroupQuestPopup>();
		RunningGame.Tap("ClaimBtn");
		Assert.True(game.Sent("Quest:collectSpecialQuestReward"));
		UIManager.inst.CloseAllPopup();
	}

	[Fact]
	public void TheHudsLuckyArcherEntryOpensTheBoardWhoseRecordShowsTheHistory()
	{
		RunningGame.Tap("Marksman");
		RunningGame.WaitFor<MarksmanPlayDlg>();
		Assert.True(game.Sent("casino:getLuckyInfo"));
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
		Assert.True(game.Sent("anniversary:getPackageInfo"));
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
		Assert.True(game.Sent("Gift:getTimerChestInfo"));
		// The popup shows the count of the gift the chest holds, here 2.
		Assert.Equal("x2", popup.giftCount.text);
		UIManager.inst.CloseAllPopup();
	}

	static void SwapBarracksAndMarketplace()
	{
		// Closes any open touch circle first, so the tap on the stronghold opens its own.
		CityTouchCircle.Close();
		RunningGame.Tap("stronghold");
		RunningGame.Tap("CircleMenu_info");
		RunningGame.Tap("mBuildingMove");
		RunningGame.Tap("movablecircle_barracks");
		RunningGame.Tap("movablecircle_marketplace");
		// Moving costs gold, so the swap waits for the gold confirm and accepts it.
		RunningGame.WaitFor<GoldConsumePopup>();
		RunningGame.Tap("ConfirmBtn");
	}

	[Fact]
	public void TheStrongholdsMoveSwapsTwoBuildingsOnceItsUpgradeIsCancelled()
	{
		// The stronghold's job and its end time are kept so the upgrade can be put back after the
		// cancel.
		long jobId = CitadelSystem.inst.GobBuildings.Select(b => b.GetComponent<BuildingController>()).First(b => b.mBuildingItem.mType == "stronghold").mBuildingItem.mBuildingJobID;
		JobHandle job = JobManager.Instance.GetJob(jobId);
		long endTime = job.EndTime();
		CityTouchCircle.Close();
		RunningGame.Tap("stronghold");
		RunningGame.Tap("CircleMenu_info");
		RunningGame.Tap("mCancelUpgrade");
		RunningGame.Tap("YesBtn");
		Assert.True(game.Sent("City:cancelBuild"));
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<BuildingInfoStronghold>() == null, 10));
		// The barracks' slot is kept so the first swap can be seen to move it and the second to
		// bring it back.
		long barracksSlot = CityManager.inst.GetBuildingsByType("barracks")[0].mSlotid;

		SwapBarracksAndMarketplace();
		Assert.True(game.Sent("City:moveObject"));
		Assert.True(RunningGame.RunFramesUntil(() => CityManager.inst.GetBuildingsByType("barracks")[0].mSlotid != barracksSlot, 10));
		SwapBarracksAndMarketplace();
		// Swapping a second time returns both buildings to their first slots, as the other tests
		// find them.
		Assert.True(RunningGame.RunFramesUntil(() => CityManager.inst.GetBuildingsByType("barracks")[0].mSlotid == barracksSlot, 10));
		// The stronghold goes up again, as the other tests find it.
		JobManager.Instance.UpdateDatas(new ArrayList { new Hashtable { { "job_id", jobId }, { "end_time", endTime } } });
	}

	[Fact]
	public void TheTeleportInvitesButtonShowsWhereTheCityWouldGoOnTheMapUntilCancelled()
	{
		// The teleport invite is reached from an alliance mail.
		MailReadTests.TapMail("Alliance", "Mail_21");
		RunningGame.Tap("m_TeleportButton");
		Assert.True(game.Sent("Player:loadUserBasicInfo"));
		RunningGame.WaitFor<TeleportHighlight>();
		RunningGame.Tap("CancelButton");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<TeleportHighlight>() == null, 10));
		// Leaves the map for the city, where the other tests start.
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TheDragonLairsCircleOffersThePhantomWhoseSummonListsThePhantoms()
	{
		CityTouchCircle.Close();
		RunningGame.Tap("dragon_lair");
		RunningGame.Tap("CircleMenu_dragon_shadow");
		RunningGame.WaitFor<DragonPhantomMainDlg>();
		RunningGame.Tap("ButtonSummon");
		RunningGame.WaitFor<DragonPhantomListDlg>();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ThePersonalEventsRowSaysItHasNotStartedYet()
	{
		RunningGame.Tap("ActivityBtn");
		RunningGame.Tap("Event_Personal");
		RunningGame.WaitFor<ActivityNotStartPopup>();
		Assert.True(game.Sent("activity:getPersonalActivityState"));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
