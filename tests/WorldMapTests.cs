/*
 * Provides the shared steps other test classes use: Tap, EnterTheMap and BackToTheCity. Tap waits
 * for a named object and sends it OnClick. The map and city steps tap the HUD buttons and wait
 * until the mode has switched and the cloud overlay is hidden. Its own tests check the tile views
 * around the player's city and the loading and unloading of blocks when the map moves far.
 */
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class WorldMapTests
{
	public WorldMapTests(RunningGame game)
	{
	}

	/// <summary>A tap on the object of that name once it is on screen, as the player's "click name" line sends it.</summary>
	internal static void Tap(string name)
	{
		GameObject target = null;
		// GameObject.Find only finds active objects, so the wait is for the object to be shown,
		// for up to 10 seconds.
		Assert.True(RunningGame.RunFramesUntil(() => (target = GameObject.Find(name)) != null, 10), name + " is not on screen");
		target.SendMessage("OnClick");
	}

	/// <summary>From the city by the HUD's world map button, until the map has loaded its blocks.</summary>
	internal static void EnterTheMap()
	{
		Tap("SwichToKingdomMap");
		// The map counts as entered only when in PVP mode, the controller is ready and the cloud
		// is hidden, within 20 seconds.
		Assert.True(RunningGame.RunFramesUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode
			&& PVPSystem.Instance.Controller.IsReady && !UIManager.inst.Cloud.gameObject.activeSelf, 20));
	}

	/// <summary>Back by the HUD's city button on the map.</summary>
	internal static void BackToTheCity()
	{
		Tap("SwichToCity");
		// The city counts as back when in city mode with its background active and the cloud
		// hidden, within 10 seconds.
		Assert.True(RunningGame.RunFramesUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode
			&& CitadelSystem.inst.citybggo.activeSelf && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
	}

	[Fact]
	public void TheHudsWorldButtonShowsTheTilesAroundTheCityEachWithItsViewAndItsCityButtonGoesBack()
	{
		Coordinate city = PlayerData.inst.playerCityData.cityLocation;
		EnterTheMap();
		Assert.False(CitadelSystem.inst.citybggo.activeSelf);
		Assert.Null(GameObject.Find("SwichToKingdomMap"));

		// Tile views are named Tile_X_Y. The view at 100, 100 must be the one the map data holds
		// for the city and must be owned by the player.
		PVPTile cityView = GameObject.Find("Tile_100_100").GetComponent<PVPTile>();
		Assert.Same(cityView, PVPMapData.MapData.GetPVPTile(city));
		Assert.Equal(PlayerData.inst.uid, cityView.Data.OwnerID);
		PVPTile resource = GameObject.Find("Tile_96_97").GetComponent<PVPTile>();
		Assert.Equal(TileType.Resource1, resource.Data.TileType);
		Assert.Same(PVPSystem.Instance.Map.Resources, resource.transform.parent);
		// The terrain case is checked in both the map data, at one less X and Y than the city, and
		// in the Tile_99_99 view.
		Assert.Equal(TileType.Terrain, PVPMapData.MapData.GetReferenceAt(new Coordinate(city.K, city.X - 1, city.Y - 1)).TileType);
		Assert.Equal(TileType.Terrain, GameObject.Find("Tile_99_99").GetComponent<PVPTile>().Data.TileType);

		BackToTheCity();
		Assert.Null(GameObject.Find("SwichToCity"));
		// After going back, the map button is gone and the resource tile's view is removed.
		Assert.Null(GameObject.Find("Tile_96_97"));
	}

	[Fact]
	public void MovingTheMapFarLoadsTheBlocksThereAndTakesOffTheViewsOfTheBlocksLeft()
	{
		EnterTheMap();
		PVPTile resource = GameObject.Find("Tile_96_97").GetComponent<PVPTile>();
		Coordinate place = new Coordinate(1, 120, 340);
		PVPSystem.Instance.Map.GotoLocation(place);
		// Unity's == reports a destroyed object as null, so the old resource view counts as
		// removed once it is destroyed. The wait also needs the new place's data to be loaded.
		Assert.True(RunningGame.RunFramesUntil(() => resource == null && PVPMapData.MapData.GetReferenceAt(place) != null, 10));
		Assert.Equal(place, PVPSystem.Instance.Map.CurrentKXY);
		// The data of the block left behind is dropped as well as its views.
		Assert.Null(PVPMapData.MapData.GetReferenceAt(new Coordinate(1, 96, 97)));
		BackToTheCity();
	}
}
