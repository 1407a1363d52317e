/*
 * Goes from a building's circle to its info screen and from there to the screens it offers. Each
 * screen is checked through the component that MailWayInTests.Shown returns. Taps go through the
 * mail tests' helper, and each test closes its popups and dialogs again.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class BuildingInfoWayInTests
{
	public BuildingInfoWayInTests(RunningGame game)
	{
	}

	/// <summary>Taps the building, with no circle left open by another screen (which the tap would close).</summary>
	static void TapBuilding(string name)
	{
		CityTouchCircle.Close();
		Tap(name);
	}

	/// <summary>
	/// Uses the same tap as the mail tests.
	/// </summary>
	static void Tap(string name)
	{
		MailWayInTests.Tap(name);
	}

	[Fact]
	public void TheUpgradingStrongholdsInfoLeadsToItsMoreInfoTheCityRenameAndTheCancelQuestion()
	{
		TapBuilding("stronghold");
		Tap("CircleMenu_info");
		MailWayInTests.Shown<BuildingInfoStronghold>();
		Tap("MoreInfoBtn");
		// The more-info popup is titled with the stronghold's name key.
		Assert.Equal("stronghold_name", MailWayInTests.Shown<BuildingInfoMoreInfoBasePopup>().titelLabel.text);
		UIManager.inst.CloseAllPopup();

		Tap("mCancelUpgrade");
		// The cancel question is found among the message box's label texts.
		Assert.Contains("construction_uppercase_cancel_upgrade", MailWayInTests.Shown<MessageBoxWithIconAnd2Buttons>().GetComponentsInChildren<UILabel>().Select(l => l.text));
		// Declines, so the stronghold's upgrade goes on.
		Tap("NoBtn");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<MessageBoxWithIconAnd2Buttons>() == null, 5));

		Tap("RenameCityBtn");
		// The rename field starts with the city's present name.
		Assert.Equal(PlayerData.inst.playerCityData.cityName, MailWayInTests.Shown<CityInfoRename>().m_NameInput.value);
		Tap("BackBtn");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<CityInfoRename>() == null, 5));
	}

	[Fact]
	public void AResourceBuildingsInfoSpeedsUpTheBuildingGoingUp()
	{
		TapBuilding("farm");
		Tap("CircleMenu_info");
		MailWayInTests.Shown<ResourceBuildingInfoDlg>();
		Tap("SpeedupBtn");
		SpeedUpPopUp popup = MailWayInTests.Shown<SpeedUpPopUp>();
		// The speed-up popup lists at least one label in its item grid.
		Assert.NotEmpty(popup.items.grid.GetComponentsInChildren<UILabel>());
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
