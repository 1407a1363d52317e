using UI;
using Xunit;

[Collection("Running game")]
public class WorldMapTests
{
	public WorldMapTests(RunningGame game)
	{
	}

	[Fact]
	public void TheCityGivesWayToTheWorldMapAndComesBackWhenTheModeReturns()
	{
		CitadelSystem.inst.OnLoadWorldMap();
		Assert.True(RunningGame.RunFramesUntil(() => PVPSystem.Instance.IsReady && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
		Assert.Equal(GameEngine.GameMode.PVPMode, GameEngine.Instance.CurrentGameMode);
		Assert.False(CitadelSystem.inst.citybggo.activeSelf);

		Coordinate place = new Coordinate(1, 120, 340);
		PVPSystem.Instance.Map.GotoLocation(place);
		RunningGame.RunFramesUntil(() => false, 0.2);
		Assert.Equal(place, PVPSystem.Instance.Map.CurrentKXY);

		// The way back, as the map's own controls take it: the mode changes behind the cloud.
		UIManager.inst.Cloud.CoverCloud(() => GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode);
		Assert.True(RunningGame.RunFramesUntil(() => CitadelSystem.inst.citybggo.activeSelf && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
	}
}
