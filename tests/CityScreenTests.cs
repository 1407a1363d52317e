/*
 * Opens the construction, plot picking and training dialogs directly through UIManager with their
 * parameters and acts on them through their own methods. It then checks the city map table, or the
 * log of sent requests, once the dialog has closed.
 */
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class CityScreenTests
{
	readonly RunningGame game;

	public CityScreenTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheConstructionScreenHasABuildingGoUpALevel()
	{
		UIManager.inst.OpenDlg("BuildingConstruction", new BuildingConstruction.Parameter { buildingId = 2 });
		BuildingConstruction dlg = Object.FindObjectOfType<BuildingConstruction>();
		// Building 2 is at level 1, so its next level reads 2.
		Assert.Equal("2", dlg.nextLevel.text);

		dlg.OnBuildClick();
		// The upgrade is done when building 2's row reaches level 2; the row's type id is then
		// 1102 and the dialog is closed.
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_CityMap.Get(2).level == 2, 20));
		Assert.Equal(1102, DBManager.inst.DB_CityMap.Get(2).typeId);
		Assert.Null(Object.FindObjectOfType<BuildingConstruction>());
	}

	[Fact]
	public void PickingABuildingForAnEmptyPlotBuildsItThere()
	{
		// Slot 7 is the plot to build on; Built finds the row that lands there.
		UIManager.inst.OpenDlg("Construction/ConstructionSelectDlg", new ConstructionSelectDlg.Parameter { slotId = 7 });
		ConstructionSelectDlg dlg = Object.FindObjectOfType<ConstructionSelectDlg>();
		UILabel farm = dlg.rows.grid.transform.Find("farm").GetComponent<UILabel>();

		farm.gameObject.SendMessage("OnClick");
		Assert.True(RunningGame.RunFramesUntil(() => Built() != null, 20));
		Assert.Equal(1101, Built().typeId);
	}

	/// <summary>
	/// The city's map row on slot 7, or null while no row has that slot.
	/// </summary>
	static CityMapData Built()
	{
		return DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId).Find(r => r.slotId == 7);
	}

	[Fact]
	public void TheTrainingScreenSendsThePickedUnitAndCount()
	{
		UIManager.inst.OpenDlg("Barracks/TrainTroopDlg", new TrainTroopDlg.Parameter { buildingId = 4 });
		TrainTroopDlg dlg = Object.FindObjectOfType<TrainTroopDlg>();
		dlg.rows.grid.transform.Find("infantry_t1").gameObject.SendMessage("OnClick");
		Assert.Equal("infantry_t1_name", dlg.selectedName.text);

		// The count is set as text, and the request carries it as the number 20.
		dlg.count.value = "20";
		dlg.OnTrainClick();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<TrainTroopDlg>() == null, 20));
		string sent = game.Received();
		Assert.Contains("\"action\":\"City:trainTroop\"", sent);
		Assert.Contains("\"troop_class\":\"infantry_t1\"", sent);
		Assert.Contains("\"count\":20", sent);
	}
}
