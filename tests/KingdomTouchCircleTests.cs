using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class KingdomTouchCircleTests
{
	public KingdomTouchCircleTests(RunningGame game)
	{
	}

	[Fact]
	public void TouchingAnEmptyTileOpensTheCircleWithTeleportAndEncampOnly()
	{
		CitadelSystem.inst.OnLoadWorldMap();
		Assert.True(RunningGame.RunFramesUntil(() => PVPSystem.Instance.IsReady && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
		TileData tile = new TileData { Location = new Coordinate(1, 120, 340), TileType = TileType.Terrain };
		PVPTile view = new GameObject("tile").AddComponent<PVPTile>();
		view.Data = tile;

		view.gameObject.SendMessage("OnClick");
		KingdomTouchCircle circle = KingdomTouchCircle.Instance;
		Assert.Same(tile, circle.Para.tData);
		Assert.Same(tile, PVPSystem.Instance.Map.SelectedTile);
		Assert.True(circle.teleportButton.activeSelf && circle.encampButton.activeSelf);
		Assert.False(circle.attackButton.activeSelf || circle.gatherButton.activeSelf || circle.recallButton.activeSelf);

		circle.Close();
		Assert.False(circle.gameObject.activeSelf);
		UIManager.inst.Cloud.CoverCloud(() => GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode);
		Assert.True(RunningGame.RunFramesUntil(() => CitadelSystem.inst.citybggo.activeSelf && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
	}
}
