/*
 * Sends marches from the map and the march dialog and follows them in the march DB, the troop
 * counts and the map's troop views. Pick, March and Recall are shared with other test classes.
 * Pick sets one troop kind's count in the open dialog, March taps the march button and returns the
 * new row for the target, and Recall brings the march home. A test that starts a march calls
 * Recall before it ends, keeping march slots free.
 */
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

	/// <summary>Drags the open march dialog's slider of that troop kind to count.</summary>
	internal static void Pick(string troop, long count)
	{
		MarchAllocDlg dlg = Object.FindObjectOfType<MarchAllocDlg>();
		// Single throws unless exactly one troop row has that id.
		dlg.troopGrid.GetComponentsInChildren<MarchAllocTroopItem>().Single(i => i.Unit.ID == troop).SetCount(count);
		// The count label shows the whole pick, so this check holds only when no other troop kind
		// is picked.
		Assert.Equal(count.ToString(), dlg.labelTroopCount.text);
	}

	/// <summary>Taps the march dialog's march button and waits for the march row to the target.</summary>
	internal static MarchData March(Coordinate target)
	{
		WorldMapTests.Tap("BT_March");
		MarchData march = null;
		// Takes the first march row aimed at the target and allows up to 20 frames for it to
		// appear.
		Assert.True(RunningGame.RunFramesUntil(() => (march = DBManager.inst.DB_March.Marches.FirstOrDefault(m => m.targetLocation.Equals(target))) != null, 20));
		return march;
	}

	/// <summary>Calls the march home, so that its march slot is free again.</summary>
	internal static void Recall(MarchData march)
	{
		GameEngine.Instance.marchSystem.Recall(march.marchId);
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_March.Get(march.marchId) == null, 20));
	}

	/// <summary>On the map, taps the resource tile, its gather button and sends count infantry.</summary>
	static MarchData Gather(string tile, Coordinate target, long count)
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap(tile);
		WorldMapTests.Tap("gatherButton");
		Pick("infantry_t1", count);
		return March(target);
	}

	[Fact]
	public void AGatherMarchSentFromATappedResourceTileReachesTheServerWithThePickedTroopsAndComesBackAsAMarchRowOnTheMap()
	{
		long before = PlayerData.inst.playerCityData.troops["infantry_t1"];
		MarchData march = Gather("Tile_104_99", new Coordinate(1, 104, 99), 200);

		Assert.Contains("\"troops\":{\"infantry_t1\":200}", game.Received());
		Assert.Equal(MarchData.MarchType.gather, march.type);
		Assert.Equal(200, march.troopsInfo.troops["infantry_t1"].Count);
		Assert.Contains(march.marchId, DBManager.inst.DB_March.marchOwner);
		// Sent troops leave the city at once: with 1,000 infantry before, 800 must remain.
		Assert.Equal(before - 200, PlayerData.inst.playerCityData.troops["infantry_t1"]);
		Assert.False(UIManager.inst.IsDlgExist("MarchAllocDlg"));
		Assert.NotNull(PVPSystem.Instance.Controller.troopViewManager.GetView(march.marchId));
		Recall(march);
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void AGatherMarchThatReachedItsTileShowsGatheringThereAndIsRecalledFromIt()
	{
		Coordinate target = new Coordinate(1, 101, 102);
		MarchData march = Gather("Tile_101_102", target, 100);
		// Waits until server time passes the march's end time, then leaves and re-enters the map
		// before reading the march's state.
		Assert.True(RunningGame.RunFramesUntil(() => NetServerTime.inst.ServerTimestamp > march.endTime, 15));
		WorldMapTests.BackToTheCity();
		WorldMapTests.EnterTheMap();
		Assert.Equal(MarchData.MarchState.gathering, DBManager.inst.DB_March.Get(march.marchId).state);

		WorldMapTests.Tap("Tile_101_102");
		WorldMapTests.Tap("infoButton");
		Assert.Equal("100", Object.FindObjectOfType<ResourceTileDlg>().troopCount.text);
		UIManager.inst.CloseDlg();

		WorldMapTests.Tap("Tile_101_102");
		long removed = 0;
		// Records the id of the removed march row, so the wait below ends on this march's removal.
		DBManager.inst.DB_March.onDataRemove += id => removed = id;
		WorldMapTests.Tap("recallButton");
		Assert.True(RunningGame.RunFramesUntil(() => removed == march.marchId, 20));
		Assert.Null(DBManager.inst.DB_March.Get(march.marchId));
		Assert.DoesNotContain(march.marchId, DBManager.inst.DB_March.marchOwner);
		Assert.Null(PVPSystem.Instance.Controller.troopViewManager.GetView(march.marchId));
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void APickBeyondTheRoomTheTargetHasLeftIsCutBackToIt()
	{
		UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter { location = new Coordinate(1, 110, 110), desTroopCount = 150, marchType = MarchAllocDlg.MarchType.fortressReinforce }, true, true, true);
		MarchAllocDlg dlg = Object.FindObjectOfType<MarchAllocDlg>();
		MarchAllocTroopItem infantry = dlg.troopGrid.GetComponentsInChildren<MarchAllocTroopItem>().Single(i => i.Unit.ID == "infantry_t1");
		infantry.SetCount(300);
		// The dialog caps the pick at the room left at the target, desTroopCount 150, so 300
		// becomes 150.
		Assert.Equal(150, infantry.Count);
		Assert.Equal("150/150", dlg.labelTroopCount.text);
		UIManager.inst.CloseDlg();
	}
}
