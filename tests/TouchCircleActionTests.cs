/*
 * Taps world map tiles and checks which KingdomTouchCircle buttons are active for each kind of
 * target. It then opens MarchAllocDlg from a button and either closes it or sends all troops and
 * recalls the march. The recalled march's type is read from the last recorded PVP:startMarch
 * request. Open, SendAndRecall, Shows and Close are the shared steps. Every test enters the map
 * first and returns to the city at the end, so the next test starts in the city.
 */
using System.Linq;
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class TouchCircleActionTests
{
	/// <summary>
	/// The shared fixture, kept for its Calls and Sent queries over the requests the client sent.
	/// </summary>
	readonly RunningGame game;

	public TouchCircleActionTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>Taps the tile, then the circle's button, and waits for the march dialog.</summary>
	static MarchAllocDlg Open(string tile, string button)
	{
		WorldMapTests.Tap(tile);
		WorldMapTests.Tap(button);
		return RunningGame.WaitFor<MarchAllocDlg>();
	}

	/// <summary>Sends the open march dialog with all troops and calls the march home again; returns its march_type.</summary>
	string SendAndRecall(Coordinate target)
	{
		// BT_Max fills the dialog with all troops before BT_March sends it.
		WorldMapTests.Tap("BT_Max");
		WorldMapTests.Tap("BT_March");
		MarchData march = null;
		// The lambda assigns march as a side effect, so the own march to the target found within
		// 20 seconds is available after the wait.
		Assert.True(RunningGame.RunFramesUntil(() => (march = DBManager.inst.DB_March.Marches.FirstOrDefault(m => m.ownerUid == PlayerData.inst.uid && m.targetLocation.Equals(target))) != null, 20));
		// The march is recalled so no own march stays on that target for later tests.
		MarchTests.Recall(march);
		// Last() takes the most recent startMarch request, the one this BT_March tap sent.
		return (string)game.Calls("PVP:startMarch").Last()["params"]["march_type"];
	}

	static void Shows(bool shown, params string[] buttons)
	{
		// Each button name must match a public field of KingdomTouchCircle holding a GameObject;
		// it is read by reflection. The name is also the assert message, so a failure says which
		// button was wrong.
		KingdomTouchCircle circle = KingdomTouchCircle.Instance;
		foreach (string button in buttons)
			Assert.True(shown == ((GameObject)typeof(KingdomTouchCircle).GetField(button).GetValue(circle)).activeSelf, button);
	}

	static void Close()
	{
		// Waits up to 10 seconds until the dialog is gone, so the next tile tap is not blocked by
		// it.
		WorldMapTests.Tap("BT_Close");
		Assert.True(RunningGame.RunFramesUntil(() => !UIManager.inst.IsDlgExist("MarchAllocDlg"), 10));
	}

	[Fact]
	public void AnotherAlliancesCityIsRalliedAndAnAllysCityReinforced()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_94_106");
		// Another alliance's city offers attack and rally but not reinforce; rally leads to a
		// "startRally" march.
		Shows(true, "attackButton", "rallyButton");
		Shows(false, "reinforceButton");
		WorldMapTests.Tap("rallyButton");
		RunningGame.WaitFor<MarchAllocDlg>();
		Assert.Equal("startRally", SendAndRecall(new Coordinate(1, 94, 106)));

		// An ally's city hides rally, and its reinforce button leads to a "reinforce" march.
		WorldMapTests.Tap("Tile_110_104");
		Shows(false, "rallyButton");
		WorldMapTests.Tap("reinforceButton");
		RunningGame.WaitFor<MarchAllocDlg>();
		Assert.Equal("reinforce", SendAndRecall(new Coordinate(1, 110, 104)));
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TheAlliancesOwnBuildingsTakeAGarrisonAndAReinforcementAndTheSuperMineOffersItsMarchsRecall()
	{
		WorldMapTests.EnterTheMap();
		// On each of these six alliance buildings, only reinforce of the four checked buttons is
		// shown. addTroopButton opens the dialog with its add-troop popup up, and cancelling that
		// popup closes the whole dialog.
		foreach (string tile in new[] { "Tile_106_110", "Tile_108_112", "Tile_104_112", "Tile_110_112", "Tile_112_112", "Tile_114_112" })
		{
			WorldMapTests.Tap(tile);
			Shows(true, "reinforceButton");
			Shows(false, "attackButton", "rallyButton", "occupyButton");
			WorldMapTests.Tap("addTroopButton");
			Assert.True(RunningGame.WaitFor<MarchAllocDlg>().addTroopPopup.gameObject.activeSelf, tile);
			WorldMapTests.Tap("addTroopCancelButton");
			Assert.True(RunningGame.RunFramesUntil(() => !UIManager.inst.IsDlgExist("MarchAllocDlg"), 10), tile);
		}
		Open("Tile_102_112", "addTroopButton");
		// Confirming hides the add-troop popup but keeps the dialog, and the march type is
		// "allianceHospitalAddTroop".
		WorldMapTests.Tap("addTroopConfirmButton");
		Assert.False(RunningGame.WaitFor<MarchAllocDlg>().addTroopPopup.gameObject.activeSelf);
		Assert.Equal("allianceHospitalAddTroop", SendAndRecall(new Coordinate(1, 102, 112)));
		Open("Tile_106_110", "reinforceButton");
		// Opening reinforce on an alliance building asks the server for the building's capacity.
		Assert.True(game.Sent("Map:getAllianceBuildingCapacity"));
		Close();

		// The super mine's march (of the server's data, which other tests read) is not recalled here.
		WorldMapTests.Tap("Tile_104_112");
		Shows(true, "recallTroopButton");
		Shows(false, "recallButton");
		// No dialog was opened, so the circle itself is closed.
		KingdomTouchCircle.Instance.Close();
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void WhileTheWarsFightRunsTheFortressAndTempleTakeItsMarchesAnotherAlliancesAreRobbedOrRallied()
	{
		WorldMapTests.EnterTheMap();
		// During the war's fight, these two buildings hide rob and rally. warAddTroopButton opens
		// the add-troop popup, and its capacity request is flagged is_ac_march 1.
		foreach (string tile in new[] { "Tile_106_110", "Tile_112_112" })
		{
			WorldMapTests.Tap(tile);
			Shows(false, "warRobOreButton", "warRallyOreButton");
			WorldMapTests.Tap("warAddTroopButton");
			Assert.True(RunningGame.WaitFor<MarchAllocDlg>().addTroopPopup.gameObject.activeSelf, tile);
			// The JSON value is cast to long because a JSON integer converts to long.
			Assert.Equal(1, (long)game.Calls("Map:getAllianceBuildingCapacity").Last()["params"]["is_ac_march"]);
			WorldMapTests.Tap("addTroopCancelButton");
			Assert.True(RunningGame.RunFramesUntil(() => !UIManager.inst.IsDlgExist("MarchAllocDlg"), 10), tile);
		}
		// These two tiles show attack, rally and war rally, but none of the reinforce or add-troop
		// buttons; attack opens the dialog.
		foreach (string tile in new[] { "Tile_94_110", "Tile_96_112" })
		{
			WorldMapTests.Tap(tile);
			Shows(true, "attackButton", "rallyButton", "warRallyOreButton");
			Shows(false, "reinforceButton", "addTroopButton", "warAddTroopButton");
			WorldMapTests.Tap("attackButton");
			RunningGame.WaitFor<MarchAllocDlg>();
			Close();
		}
		// Robbing sends "fortressAttack" and rallying sends "startRally", each with is_ac_march 1.
		Open("Tile_94_110", "warRobOreButton");
		Assert.Equal("fortressAttack", SendAndRecall(new Coordinate(1, 94, 110)));
		Assert.Equal(1, (long)game.Calls("PVP:startMarch").Last()["params"]["is_ac_march"]);
		Open("Tile_96_112", "warRallyOreButton");
		Assert.Equal("startRally", SendAndRecall(new Coordinate(1, 96, 112)));
		Assert.Equal(1, (long)game.Calls("PVP:startMarch").Last()["params"]["is_ac_march"]);
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void ThePortalRalliesOnTheAlliancesBossOut()
	{
		WorldMapTests.EnterTheMap();
		MarchAllocDlg dlg = Open("Tile_110_112", "rallyBossButton");
		// The rally's energy cost is shown as "20".
		Assert.Equal("20", dlg.labelEnergy.text);
		Close();
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void AFreeDigSiteIsDugAndOneDugByAnotherIsAttackedBothExplainTheirTreasure()
	{
		WorldMapTests.EnterTheMap();
		// Tile_92_100 hides dig and offers attack; Tile_98_94 hides attack and offers dig;
		// digInfoButton on Tile_98_94 opens the HelpPopup.
		WorldMapTests.Tap("Tile_92_100");
		Shows(false, "digButton");
		WorldMapTests.Tap("attackButton");
		RunningGame.WaitFor<MarchAllocDlg>();
		Close();
		WorldMapTests.Tap("Tile_98_94");
		Shows(false, "attackButton");
		WorldMapTests.Tap("digButton");
		RunningGame.WaitFor<MarchAllocDlg>();
		Close();
		WorldMapTests.Tap("Tile_98_94");
		WorldMapTests.Tap("digInfoButton");
		RunningGame.WaitFor<HelpPopup>();
		UIManager.inst.CloseAllPopup();
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TheOtherKingdomsWonderIsOccupiedAndGarrisonedItsTowersTooAndAnotherAlliancesTowerAttacked()
	{
		foreach (string name in new[] { "ActivityBtn", "Event_KingdomWar", "GotoBtn" })
			WorldMapTests.Tap(name);
		// The wait is for PVP mode and for the kingdom-2 tile at 640, 1280 to be loaded, so the
		// tap that follows can find it.
		Assert.True(RunningGame.RunFramesUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode
			&& PVPMapData.MapData.GetReferenceAt(new Coordinate(2, 640, 1280)) != null, 20));
		Open("Tile_640_1280", "occupyButton");
		Close();
		Open("Tile_640_1280", "addTroopButton");
		Close();
		Open("Tile_640_1280", "reinforceButton");
		// Reinforcing here asks the server for the wonder's capacity.
		Assert.True(game.Sent("wonder:getWonderCapacity"));
		Close();
		// This tile hides attack, rally and occupy and offers add-troop with its popup;
		// Tile_644_1276 offers attack and rally.
		WorldMapTests.Tap("Tile_636_1276");
		Shows(false, "attackButton", "rallyButton", "occupyButton");
		WorldMapTests.Tap("addTroopButton");
		Assert.True(RunningGame.WaitFor<MarchAllocDlg>().addTroopPopup.gameObject.activeSelf);
		Close();
		Open("Tile_644_1276", "attackButton");
		Close();
		Open("Tile_644_1276", "rallyButton");
		Close();

		WorldMapTests.Tap("Tile_640_1274");
		// Here encamp and teleport are hidden; the beginner teleport button asks for confirmation
		// in a two-button message box.
		Shows(false, "encampButton", "teleportButton");
		WorldMapTests.Tap("beginnerTeleportButton");
		RunningGame.WaitFor<MessageBoxWith2Buttons>();
		UIManager.inst.CloseAllPopup();
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TheOwnCampIsRecalledFromItsCircle()
	{
		WorldMapTests.EnterTheMap();
		Open("Tile_101_98", "encampButton");
		WorldMapTests.Tap("BT_Max");
		WorldMapTests.Tap("BT_March");
		MarchData march = null;
		// The march is found by its target alone, not by owner.
		Assert.True(RunningGame.RunFramesUntil(() => (march = DBManager.inst.DB_March.Marches.FirstOrDefault(m => m.targetLocation.Equals(new Coordinate(1, 101, 98)))) != null, 20));
		// The wait lasts until server time passes the march's endTime; the map is then left and
		// entered again before the tile is tapped.
		Assert.True(RunningGame.RunFramesUntil(() => NetServerTime.inst.ServerTimestamp > march.endTime, 15));
		WorldMapTests.BackToTheCity();
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_101_98");
		Shows(false, "recallButton");
		WorldMapTests.Tap("recallEncampButton");
		// Passes once the recalled march is gone from the march table.
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_March.Get(march.marchId) == null, 20));
		WorldMapTests.BackToTheCity();
	}
}
