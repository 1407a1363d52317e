/*
 * Drives notifications through the shared running game. Pausing schedules a build-finished
 * notification due in the future, and unpausing empties the schedule. A go-to link sent through
 * LinkerHub selects the farm and leaves the game in city mode.
 */
using System.Linq;
using com.ixnelix.notification;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class NotificationTests
{
	public NotificationTests(RunningGame game)
	{
	}

	[Fact]
	public void GoingToTheBackgroundSchedulesTheRunningBuildAndComingBackClearsIt()
	{
		EngineHost.SetPaused(true);
		Assert.Contains(NotificationServiceBridge.Scheduled, a => a.message == "notification_build_finish" && a.due > System.DateTime.Now);
		EngineHost.SetPaused(false);
		Assert.Empty(NotificationServiceBridge.Scheduled);
	}

	[Fact]
	public void ALinkToABuildingSelectsItInTheCity()
	{
		// As a tapped notification's go-to reaches the hub (the tutorial of the test's new player holds it back there).
		CityManager.BuildingItem farm = CityManager.inst.GetBuildingFromType("farm");
		// The link's content is itself a JSON string inside the outer object, hence the doubled
		// escaping around the farm's id.
		LinkerHub.Instance.Distribute("{\"classname\":\"LPFocusSpecificBuilding\",\"content\":\"{\\\"id\\\":\\\"" + farm.mID + "\\\",\\\"buildingType\\\":\\\"farm\\\"}\"}");
		Assert.Equal(farm.mID, BuildingController.mSelectedBuildingItem.mID);
		Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
	}
}
