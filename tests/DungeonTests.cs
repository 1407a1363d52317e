using System.Collections;
using System.Linq;
using DB;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class DungeonTests
{
	readonly RunningGame game;

	public DungeonTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void AFightWithThePlayerMetInARoomOpensTheSplashAndItsSkipRunsTheRoundsToAResult()
	{
		// The player met there, as the room's reply would bring him.
		DBManager.inst.DB_User.UpdateDatas(new ArrayList { Utils.Hash("uid", 2001, "name", "Lord2001") }, DBManager.inst.LastServerTime);
		DBManager.inst.DB_DragonKnight.UpdateDatas(new ArrayList { Utils.Hash("uid", 2001, "name", "Knight2001", "level", 1) }, DBManager.inst.LastServerTime);
		DragonKnightSystem.Instance.SetData(DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData());
		Room room = new Room(7, RoomEventType.PVPEvent);
		room.playerUid = 2001;
		DragonKnightSystem.Instance.RoomManager.EnterRoom(room);

		DragonKnightPVPSplashPopup splash = Object.FindObjectOfType<DragonKnightPVPSplashPopup>();
		Assert.Equal("Knight2001", splash.m_RightDK.m_DKName.text);
		RoundPlayer knight = BattleManager.Instance.GetPlayer(PlayerData.inst.uid);
		RoundPlayer opponent = BattleManager.Instance.GetPlayer(2001);
		Assert.Equal(1000, knight.MaxHealth);

		splash.OnSkip();
		Assert.True(BattleManager.Instance.IsFinish);
		// The knight strikes first, so of two equal knights he is the one left standing.
		Assert.True(opponent.IsDead);
		Assert.False(knight.IsDead);
		Assert.True(BattleManager.Instance.RoundLogs.Count > 2);
	}

	[Fact]
	public void APlayedFightWithARoomsMonstersRunsItsRoundsToAResult()
	{
		DragonKnightSystem.Instance.SetData(DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData());
		Room room = new Room(8, RoomEventType.BattleEvent);
		room.monsters.Add(new RoomMonsterGroup { Type = "goblin", GroupId = 1 });
		DragonKnightSystem.Instance.RoomManager.EnterRoom(room);
		RoundPlayer knight = BattleManager.Instance.GetPlayer(PlayerData.inst.uid);

		// A goblin's round goes on only when the hit event of its attack clip has been raised.
		Assert.True(RunningGame.RunFramesUntil(() => BattleManager.Instance.IsFinish, 30));
		Assert.False(knight.IsDead);
		Assert.True(BattleManager.Instance.GetPlayer(-1).IsDead && BattleManager.Instance.GetPlayer(-2).IsDead);
	}
}
