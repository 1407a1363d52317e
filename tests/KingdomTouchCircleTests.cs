/*
 * Exercises the touch circle that opens when a world-map tile is tapped: which buttons it shows
 * for a resource tile, a player city and a monster, and where its attack, scout and monster-attack
 * buttons lead. Each test enters the map through WorldMapTests and returns to the city at its end.
 * A march started here is recalled, so the next test finds free march slots.
 */
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class KingdomTouchCircleTests
{
	/// <summary>
	/// Kept to read the requests the game has sent, through Received.
	/// </summary>
	readonly RunningGame game;

	public KingdomTouchCircleTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TappingAResourceTileOpensItsCircleWithGatherAndInfoOnly()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_96_97");
		KingdomTouchCircle circle = KingdomTouchCircle.Instance;
		// The tapped tile must become the map's selected tile, the same reference that map data
		// holds for kingdom 1 at 96, 97.
		Assert.Same(PVPMapData.MapData.GetReferenceAt(new Coordinate(1, 96, 97)), PVPSystem.Instance.Map.SelectedTile);
		Assert.True(circle.gatherButton.activeSelf && circle.infoButton.activeSelf);
		Assert.False(circle.attackButton.activeSelf || circle.scoutButton.activeSelf || circle.attackMonsterButton.activeSelf || circle.recallButton.activeSelf);
		circle.Close();
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void AttackingAnotherPlayersCityFromItsCircleOpensTheMarchDialogOnIt()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_110_104");
		// A player city's circle offers scouting, which the resource tile's circle above does not.
		Assert.True(KingdomTouchCircle.Instance.scoutButton.activeSelf);
		WorldMapTests.Tap("attackButton");
		MarchAllocDlg dlg = Object.FindObjectOfType<MarchAllocDlg>();
		Assert.Equal("K:1 X:110 Y:104", dlg.labelTarget.text);
		Assert.False(dlg.addTroopPopup.gameObject.activeSelf);
		WorldMapTests.Tap("BT_Close");
		Assert.False(UIManager.inst.IsDlgExist("MarchAllocDlg"));
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void ScoutingAnotherPlayersCityFromItsCircleSendsTheScout()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_110_104");
		WorldMapTests.Tap("scoutButton");
		WorldMapTests.Tap("BT_Scout");
		// Matches the exact JSON text of the scout call, including the target's uid 1001 and the
		// order of its fields.
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains("\"action\":\"PVP:startScout\",\"params\":{\"uid\":1001,\"k\":1,\"x\":110,\"y\":104}"), 10));
		WorldMapTests.BackToTheCity();
	}

	[Fact]
	public void AttackingAMonsterFromItsCircleSendsAMonsterAttack()
	{
		WorldMapTests.EnterTheMap();
		WorldMapTests.Tap("Tile_95_104");
		Assert.False(KingdomTouchCircle.Instance.attackButton.activeSelf);
		WorldMapTests.Tap("attackMonsterButton");
		MarchTests.Pick("infantry_t1", 10);
		DB.MarchData march = MarchTests.March(new Coordinate(1, 95, 104));
		Assert.Equal(DB.MarchData.MarchType.monster_attack, march.type);
		MarchTests.Recall(march);
		WorldMapTests.BackToTheCity();
	}
}
