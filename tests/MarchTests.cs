using System.Linq;
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class MarchTests
{
	readonly RunningGame game;

	public MarchTests(RunningGame game)
	{
		this.game = game;
	}

	static void EnterTheMap()
	{
		if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
			CitadelSystem.inst.OnLoadWorldMap();
		Assert.True(RunningGame.RunFramesUntil(() => PVPSystem.Instance.Controller != null && PVPSystem.Instance.Controller.IsReady && !UIManager.inst.Cloud.gameObject.activeSelf, 20));
	}

	static void BackToTheCity()
	{
		UIManager.inst.Cloud.CoverCloud(() => GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode);
		Assert.True(RunningGame.RunFramesUntil(() => CitadelSystem.inst.citybggo.activeSelf && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
	}

	/// <summary>Opens the march dialog as the map's gather action does, picks count infantry and sends them.</summary>
	static MarchData SendInfantry(Coordinate target, long count)
	{
		EnterTheMap();
		PVPSystem.Instance.Controller.Gather(target);
		MarchAllocDlg dlg = Object.FindObjectOfType<MarchAllocDlg>();
		MarchAllocTroopItem infantry = dlg.troopGrid.GetComponentsInChildren<MarchAllocTroopItem>().Single(i => i.Unit.ID == "infantry_t1");
		infantry.SetCount(count);
		Assert.Equal(count.ToString(), dlg.labelTroopCount.text);
		dlg.OnMarchPressed();
		MarchData march = null;
		Assert.True(RunningGame.RunFramesUntil(() => (march = DBManager.inst.DB_March.Marches.FirstOrDefault(m => m.targetLocation.Equals(target))) != null, 20));
		return march;
	}

	[Fact]
	public void AMarchSentFromTheMarchDialogReachesTheServerWithThePickedTroopsAndComesBackAsAMarchRowOnTheMap()
	{
		long before = PlayerData.inst.playerCityData.troops["infantry_t1"];
		MarchData march = SendInfantry(new Coordinate(1, 104, 99), 200);

		Assert.Contains("\"action\":\"PVP:startMarch\"", game.Received());
		Assert.Contains("\"troops\":{\"infantry_t1\":200}", game.Received());
		Assert.Equal(MarchData.MarchType.gather, march.type);
		Assert.Equal(200, march.troopsInfo.troops["infantry_t1"].Count);
		Assert.Contains(march.marchId, DBManager.inst.DB_March.marchOwner);
		Assert.Equal(before - 200, PlayerData.inst.playerCityData.troops["infantry_t1"]);
		Assert.False(UIManager.inst.IsDlgExist("MarchAllocDlg"));
		Assert.NotNull(PVPSystem.Instance.Controller.troopViewManager.GetView(march.marchId));
		BackToTheCity();
	}

	[Fact]
	public void TheWorldMapEnteredFromTheCityHoldsTheTilesAroundThePlayersCity()
	{
		Coordinate city = PlayerData.inst.playerCityData.cityLocation;
		EnterTheMap();

		Assert.Equal(TileType.City, PVPMapData.MapData.GetReferenceAt(city).TileType);
		Assert.Equal(PlayerData.inst.uid, PVPMapData.MapData.GetReferenceAt(city).OwnerID);
		Assert.Equal(TileType.Terrain, PVPMapData.MapData.GetReferenceAt(new Coordinate(city.K, city.X - 1, city.Y - 1)).TileType);
		Assert.Equal(TileType.Resource1, PVPMapData.MapData.GetReferenceAt(new Coordinate(city.K, 96, 97)).TileType);
		BackToTheCity();
	}

	[Fact]
	public void ARecalledMarchIsTakenOutOfItsTableByTheRemovalInTheReplyAndRaisesTheRemoveEvent()
	{
		MarchData march = SendInfantry(new Coordinate(1, 95, 104), 100);
		long removed = 0;
		DBManager.inst.DB_March.onDataRemove += id => removed = id;

		GameEngine.Instance.marchSystem.Recall(march.marchId);
		Assert.True(RunningGame.RunFramesUntil(() => removed == march.marchId, 20));
		Assert.Null(DBManager.inst.DB_March.Get(march.marchId));
		Assert.DoesNotContain(march.marchId, DBManager.inst.DB_March.marchOwner);
		Assert.Null(PVPSystem.Instance.Controller.troopViewManager.GetView(march.marchId));
		BackToTheCity();
	}

	[Fact]
	public void APickBeyondTheRoomTheTargetHasLeftIsCutBackToIt()
	{
		UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter { location = new Coordinate(1, 110, 110), desTroopCount = 150, marchType = MarchAllocDlg.MarchType.allianceFortressAddTroop }, true, true, true);
		MarchAllocDlg dlg = Object.FindObjectOfType<MarchAllocDlg>();
		MarchAllocTroopItem infantry = dlg.troopGrid.GetComponentsInChildren<MarchAllocTroopItem>().Single(i => i.Unit.ID == "infantry_t1");
		infantry.SetCount(300);
		Assert.Equal(150, infantry.Count);
		Assert.Equal("150/150", dlg.labelTroopCount.text);
		UIManager.inst.CloseDlg();
	}
}
