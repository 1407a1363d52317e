/*
 * Opens a city building's circle menu by sending OnClick to the building by name, then taps a
 * circle entry and checks the screen it leads to. Each test closes what it opened, so the shared
 * game stays in the city.
 */
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class BuildingCircleTests
{
	public BuildingCircleTests(RunningGame game)
	{
	}

	/// <summary>
	/// GameObject.Find returns null when no active object has the name, and the call then throws.
	/// </summary>
	static void Tap(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
	}

	[Fact]
	public void InfoInABuildingsCircleOpensItsTypesInfoScreen()
	{
		Tap("barracks");
		Tap("CircleMenu_info");
		// Picking an entry also closes the circle.
		Assert.Null(CityTouchCircle.Instance);
		Assert.True(UIManager.inst.IsTheCurrentDialog("BuildingInfo/TroopBuildingInfoDlg"));
		Assert.Equal("barracks_name", Object.FindObjectOfType<TroopBuildingInfoDlg>().subTitleLabel.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheForgesCircleOpensTheHerosArmory()
	{
		Tap("forge");
		Tap("CircleMenu_armory");
		Assert.True(UIManager.inst.IsTheCurrentDialog("Equipment/EquipmentTreasuryDlg"));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void UpgradeInABuildingsCircleOpensItsConstructionScreen()
	{
		Tap("marketplace");
		Tap("CircleMenu_upgrade");
		Assert.Equal("marketplace_name", Object.FindObjectOfType<BuildingConstruction>().buildingName.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TrainInAnIdleBarracksCircleOpensTheTrainingScreen()
	{
		Tap("barracks");
		// The barracks offers no cancel entry.
		Assert.Null(GameObject.Find("CircleMenu_cancel_train"));
		Tap("CircleMenu_train");
		Assert.True(UIManager.inst.IsTheCurrentDialog("Barracks/TrainTroopDlg"));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ABuildingTrainingOffersToCancelItsTrainingInItsCircle()
	{
		Tap("trap");
		// The trap is training, so its circle offers cancel instead of train.
		Assert.Null(GameObject.Find("CircleMenu_train"));
		Tap("CircleMenu_cancel_train");
		Assert.NotNull(Object.FindObjectOfType<CancelTrainPopup>());
		// Taps m_NoayButton rather than the okay button, which leaves the trap's training in place
		// for the other tests.
		RunningGame.Tap("m_NoayButton");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<CancelTrainPopup>() == null, 5));
	}
}
