/*
 * Checks that the city's buildings follow the city map table. After the boot, each row has a
 * controller at the row's level, and there is one building object per row. A row added through
 * UpdateDatas puts a building up at once, and RemoveDatas takes it down. A new player's first
 * start runs the beginner pipeline's first tutorial step.
 */
using System.Collections;
using System.Linq;
using DB;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class CityTests
{
	readonly RunningGame game;

	public CityTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void AfterTheBootTheCityHoldsABuildingForEachCityMapRow()
	{
		var rows = DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId);
		Assert.NotEmpty(rows);
		foreach (CityMapData row in rows)
		{
			// Finds the controller through the row's building item.
			BuildingController building = CitadelSystem.inst.GetBuildControllerFromBuildingItem(CityManager.inst.GetBuildingFromID(row.buildingId));
			Assert.NotNull(building);
			Assert.Equal(row.level, building.mBuildingItem.mLevel);
		}
		// No building objects beyond the rows.
		Assert.Equal(rows.Count, CitadelSystem.inst.GobBuildings.Count);
		Assert.Equal("stronghold", CitadelSystem.inst.MStronghold.mBuildingItem.mType);
		// A building type with behaviour of its own gets it from its prefab.
		Assert.IsType<BuildingControllerResource>(CitadelSystem.inst.GetBuildingByType("farm"));
	}

	[Fact]
	public void ANewRowPutsUpABuildingThatARemovalTakesDown()
	{
		// Takes an existing farm row's type id, so the new row is a farm.
		long farmType = DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId).First(r => CityManager.BuildingItem.GetBuildingTypeByTypeId(r.typeId) == "farm").typeId;
		// A row with the server's field names: building 9001 of this player and city at level 1.
		Hashtable row = Utils.Hash("building_id", 9001, "uid", PlayerData.inst.uid, "city_id", PlayerData.inst.cityId, "type_id", farmType, "level", 1);
		DBManager.inst.DB_CityMap.UpdateDatas(new ArrayList { row }, DBManager.inst.LastServerTime);
		Assert.NotNull(CitadelSystem.inst.GetBuildControllerFromBuildingItem(CityManager.inst.GetBuildingFromID(9001)));

		DBManager.inst.DB_CityMap.RemoveDatas(new ArrayList { 9001L }, DBManager.inst.LastServerTime);
		// Destroyed objects compare equal to null in Unity, so they are skipped before their
		// controller is read.
		Assert.DoesNotContain(CitadelSystem.inst.GobBuildings, go => go != null && go.GetComponent<BuildingController>().mBuildingID == 9001);
	}

	[Fact]
	public void ANewPlayersFirstStartShowsTheFirstTutorialStep()
	{
		Assert.True(TutorialManager.Instance.IsRunning);
		TutorialDialog dialog = TutorialManager.Instance.TutorialDialogObj;
		// The dialog shows the beginner pipeline's first step.
		Assert.Equal(NewTutorial.Instance.DataSource.pipeline["beginner"][0], dialog.Data.name);
		Assert.True(dialog.npcGroup.activeSelf);
	}
}
