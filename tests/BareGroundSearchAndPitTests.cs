/*
 * Drives the world map, the kingdom war and the pit by tapping named objects through the
 * WorldMapTests helpers, then checks the game's state and the requests the game sent. Requests are
 * read from the shared RunningGame's log: a test takes the last logged call of an action and reads
 * its params. All tests of the collection share one running game, so each one ends back in the
 * city or closes what it opened. The teleport test also moves the city home again.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class BareGroundSearchAndPitTests
{
	/// <summary>
	/// The shared running game, used here only to read the requests it has received.
	/// </summary>
	readonly RunningGame game;

	public BareGroundSearchAndPitTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void EncampingOnATappedBareTileSendsAnEncampMarchThere()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_103_96");
		// A bare tile's circle offers the teleport button, which the water and city tiles in a
		// later test do not.
		Assert.True(KingdomTouchCircle.Instance.teleportButton.activeSelf);
		WorldMapTests.Tap("encampButton");
		MarchTests.Pick("infantry_t1", 10);
		// The march found at the tapped tile's coordinate, kingdom 1 at 103,96, which the request
		// must have sent as an encamp.
		DB.MarchData march = MarchTests.March(new Coordinate(1, 103, 96));
		Assert.Equal(DB.MarchData.MarchType.encamp, march.type);
		Assert.Equal("encamp", (string)game.Calls("PVP:startMarch").LastOrDefault()["params"]["march_type"]);
		// Recalls the march so that no march is left out for the other tests of the shared game.
		MarchTests.Recall(march);
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TeleportingToATappedBareTileBuysTheTeleportAndMovesTheCityThere()
	{
		WorldMapTests.EnterTheMap();
		// The city's present tile, kept so the test can teleport back to it at the end.
		Coordinate home = PlayerData.inst.CityData.Location;
		Teleport("Tile_103_96");
		// The move shows once the city's location equals the tapped tile; up to 10 frames are
		// allowed.
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.CityData.Location.Equals(new Coordinate(1, 103, 96)), 10));
		JToken call = game.Calls("Item:buyAndUseConsumableItem").LastOrDefault();
		Assert.Equal(103, (int)call["params"]["map_x"]);
		Assert.Equal(96, (int)call["params"]["map_y"]);

		// Back home the same way, once the map shows the ground the city left.
		PVPSystem.Instance.Map.ForceUpdate = true;
		Assert.True(RunningGame.RunFramesUntil(() => PVPMapData.MapData.GetReferenceAt(home).TileType == TileType.Terrain, 10));
		Teleport("Tile_100_100");
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.CityData.Location.Equals(home), 10));
		// The map is forced to update again, as after the first move, before the test leaves it.
		PVPSystem.Instance.Map.ForceUpdate = true;
		WorldMapTests.BackToTheCity();
	}

	/// <summary>
	/// Taps the tile, the circle's teleport, the buy-and-use choice and its confirmation; the
	/// caller waits for the city to move.
	/// </summary>
	static void Teleport(string tile)
	{
		WorldMapTests.Tap(tile);
		WorldMapTests.Tap("teleportButton");
		WorldMapTests.Tap("BuyAndUseTeleport");
		WorldMapTests.Tap("ConfirmBtn");
	}

	[Fact]
	public void ATapOnWaterOrAnotherCityOffersNoTeleportOrEncampAndSendsNothing()
	{
		WorldMapTests.EnterTheMap();
		// The number of calls logged before the taps, so only later calls are checked.
		int calls = JArray.Parse(game.Received()).Count;
		foreach (string tile in new[] { "Tile_90_112", "Tile_110_104" })
		{
			WorldMapTests.Tap(tile);
			KingdomTouchCircle circle = KingdomTouchCircle.Instance;
			// The tile name is the failure message, so a failure shows which tap offered a button.
			Assert.False(circle.teleportButton.activeSelf || circle.encampButton.activeSelf, tile);
			// Closes the circle before the next tile is tapped.
			circle.Close();
		}
		// Its condition never holds, so the call only runs one frame and its result is ignored;
		// anything sent during it is part of the check below.
		RunningGame.RunFramesUntil(() => false, 1);
		// No Item: request and no march start may follow the calls counted before the taps.
		Assert.DoesNotContain(JArray.Parse(game.Received()).Skip(calls), c => ((string)c["action"]).StartsWith("Item:") || (string)c["action"] == "PVP:startMarch");
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TheKingdomWarRowGoesToTheOtherKingdomWhoseBareGroundOffersTheKingdomTeleport()
	{
		// From the city, opens the activity list, the kingdom war entry and its go button.
		foreach (string name in new[] { "ActivityBtn", "Event_KingdomWar", "GotoBtn" })
			WorldMapTests.Tap(name);
		Coordinate target = new Coordinate(2, 640, 1274);
		// Waits up to 20 frames for map mode and for the target tile's data in kingdom 2.
		Assert.True(RunningGame.RunFramesUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode
			&& PVPMapData.MapData.GetReferenceAt(target) != null, 20));
		// The block load asked for kingdom 2.
		Assert.Equal(2, (int)game.Calls("Map:loadBlock").LastOrDefault()["params"]["k"]);
		WorldMapTests.Tap("Tile_640_1274");
		Assert.True(KingdomTouchCircle.Instance.kingdomTeleportButton.activeSelf);
		WorldMapTests.Tap("kingdomTeleportButton");
		// The kingdom teleport opens its popup, which is closed here without buying.
		RunningGame.WaitFor<ForceTeleportPopup>();
		WorldMapTests.Tap("CloseBtn");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<ForceTeleportPopup>() == null, 10));
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void TheQuickSearchListsTheMonstersNearTheCityAndItsRowsGoMovesTheMapThere()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("QuickSearchMonster");
		QuickSearchPopup popup = RunningGame.WaitFor<QuickSearchPopup>();
		// The popup's grid fills after the search reply; two monster rows are expected.
		Assert.True(RunningGame.RunFramesUntil(() => popup.m_Grid.GetComponentsInChildren<QuickSearchItemRenderer>().Length == 2, 10));
		Assert.NotNull(game.Calls("map:findNearbyMonster").LastOrDefault());
		// The go button moves the map to the monster's tile, kingdom 1 at 95,104, and closes the
		// popup.
		WorldMapTests.Tap("GoBtn");
		Assert.Equal(new Coordinate(1, 95, 104), PVPSystem.Instance.Map.CurrentLocation);
		Assert.Null(Object.FindObjectOfType<QuickSearchPopup>());
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void EnteringThePitAfterSigningUpShowsItsMapWhoseRankingAndGoingHomeLeadBackToTheCity()
	{
		foreach (string name in new[] { "ActivityBtn", "Event_Pit", "SignUpBtn" })
			WorldMapTests.Tap(name);
		// Signs up only when the current activity is not signed yet, so the test passes whether or
		// not the shared game signed up before.
		if (!PitExplorePayload.Instance.CurrentActivitySigned)
		{
			WorldMapTests.Tap("SignupBtn");
			Assert.True(RunningGame.RunFramesUntil(() => PitExplorePayload.Instance.CurrentActivitySigned, 10));
			// The dialog enables its button again once the signup is done; a player taps it then.
			Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find("SignUpBtn").GetComponent<UIButton>().isEnabled, 10));
			WorldMapTests.Tap("SignUpBtn");
		}
		// Entering the pit switches to pit mode with the player in the pit; 30 frames are allowed
		// for the new map.
		Assert.True(RunningGame.RunFramesUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PitMode && PlayerData.inst.IsInPit, 30));
		Assert.NotNull(game.Calls("Abyss:enter").LastOrDefault());
		Coordinate pit = PlayerData.inst.CityData.Location;
		// The city's location now lies in a pit world.
		Assert.True(MapUtils.IsPitWorld(pit.K));
		Assert.True(RunningGame.RunFramesUntil(() => PVPMapData.MapData.GetReferenceAt(pit) != null, 10));

		WorldMapTests.Tap("PitRank");
		PitExploreScoreRankPopup ranking = RunningGame.WaitFor<PitExploreScoreRankPopup>();
		// The rank reply gives one ranking row.
		Assert.True(RunningGame.RunFramesUntil(() => ranking.GetComponentsInChildren<PitExploreScoreRankItemComponent>().Length == 1, 10));
		Assert.NotNull(game.Calls("Abyss:getRankInfo").LastOrDefault());
		WorldMapTests.Tap("CloseBtn");

		WorldMapTests.Tap("PitGoBack");
		RunningGame.WaitFor<PitGoHomePopup>();
		WorldMapTests.Tap("ConfirmBtn");
		// Leaving is done when the player is out of the pit, the engine is ready and the game is
		// in city mode again.
		Assert.True(RunningGame.RunFramesUntil(() => !PlayerData.inst.IsInPit && GameEngine.IsReady() && GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode, 30));
		Assert.NotNull(game.Calls("Abyss:leave").LastOrDefault());
		// The city is back on its home tile, kingdom 1 at 100,100.
		Assert.Equal(new Coordinate(1, 100, 100), PlayerData.inst.CityData.Location);
		// The loads show the dragon's level-up again.
		UIManager.inst.CloseAllPopup();
	}

	[Fact]
	public void ThePitsScoreRewardsClaimTheFirstRewardReached()
	{
		foreach (string name in new[] { "ActivityBtn", "Event_Pit", "ScoreRewardBtn" })
			WorldMapTests.Tap(name);
		RunningGame.WaitFor<PitScoreRewardPopup>();
		WorldMapTests.Tap("claimButton");
		// Claiming adds reward id 1 to the claimed list, and the request names reward 1.
		Assert.True(RunningGame.RunFramesUntil(() => PitExplorePayload.Instance.ActivityData.AllClaimedScoreReward.Contains(1), 10));
		Assert.Equal(1, (int)game.Calls("Abyss:collectScoreReward").LastOrDefault()["params"]["reward_id"]);
		WorldMapTests.Tap("CloseBtn");
		// Closes the pit's activity dialog that the list opened.
		UIManager.inst.CloseDlg();
	}
}
