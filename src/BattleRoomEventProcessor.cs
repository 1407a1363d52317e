using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The event of a room where the knight fights: the room's monsters (a battle event) or the player
/// met there (a PVP or arena event). It puts the knight and his foes into the battle manager, the
/// knight first; a fight with a player opens the duel splash, whose closing starts the battle
/// (its skip works the battle out at once), a fight with monsters starts at once.
/// </summary>
public class BattleRoomEventProcessor : IRoomEventProcessor
{
	private const string GUARDS_PATH = "Prefab/DragonKnight/Objects/Guards/";
	private const string KNIGHT_MODEL = "dragon_knight";

	/// <summary>A fight is not passed by.</summary>
	public bool IsSkipAble()
	{
		return false;
	}

	public void ProcessRoomEvent(Room room)
	{
		BattleManager battle = BattleManager.Instance;
		battle.Stop();
		DragonKnightData knight = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
		RoundPlayerMoral moral = new RoundPlayerMoral(knight.UserId);
		SetKnightAttributes(moral, knight);
		DragonKnightDungeonData dungeon = DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0);
		if (dungeon != null)
		{
			List<int> slots = new List<int>(dungeon.AssignedSkill.talentSkills.Keys);
			slots.Sort();
			for (int i = 0; i < slots.Count; i++)
			{
				moral.Skills.Add(dungeon.AssignedSkill.talentSkills[slots[i]]);
			}
		}
		StateMachine states = moral.StateMacine;
		states.AddState(new GuardStateAttackMoral(moral));
		states.AddState(new GuardStateSpellMoral(moral));
		states.AddState(new GuardStateUnderAttackMoral(moral));
		states.AddState(new GuardStateEnhanceMoral(moral));
		battle.AddPlayer(moral);

		if (room.ContainsPlayer())
		{
			DragonKnightData targetDK = DBManager.inst.DB_DragonKnight.GetDragonKnightData(room.playerUid);
			RoundPlayer opponent = new RoundPlayer(room.playerUid, RoundPlayer.Camp.Evil);
			SetKnightAttributes(opponent, targetDK);
			AddGuard(opponent, KNIGHT_MODEL);
			DragonKnightPVPSplashPopup.Parameter param = new DragonKnightPVPSplashPopup.Parameter();
			param.target = DBManager.inst.DB_User.Get(room.playerUid);
			param.targetDK = targetDK;
			param.targetArena = DBManager.inst.DB_DKArenaDB.Get(room.playerUid);
			UI.UIManager.inst.OpenPopup("DragonKnight/DragonKnightPVPSplashPopup", param);
			return;
		}

		// Guards get ids below zero, which no player's uid is.
		long guardId = 0;
		for (int i = 0; i < room.monsters.Count; i++)
		{
			List<DragonKnightMonsterInfo> monsters = ConfigManager.inst.DB_DragonKnightMonster.GetByGroup(room.monsters[i].GroupId);
			for (int j = 0; j < monsters.Count; j++)
			{
				DragonKnightMonsterInfo info = monsters[j];
				RoundPlayer guard = new RoundPlayer(--guardId, RoundPlayer.Camp.Evil);
				guard.MaxHealth = info.health;
				guard.Health = info.health;
				guard.Mana = info.mana;
				guard.Damge = info.damage;
				guard.MagicDamge = info.magicDamage;
				guard.Defense = info.defense;
				guard.Rebund = info.rebound;
				AddGuard(guard, info.type);
			}
		}
		battle.Start();
	}

	/// <summary>
	/// The knight's attributes at his level (dragon_knight_level), raised by his bonuses.
	/// </summary>
	private static void SetKnightAttributes(RoundPlayer player, DragonKnightData knight)
	{
		player.Uid = knight.UserId;
		DragonKnightLevelInfo level = ConfigManager.inst.DB_DragonKnightLevel.GetByLevel(knight.Level);
		if (level == null)
		{
			return;
		}
		player.MaxHealth = knight.GetFinalData("prop_dragon_knight_health_base_value", level.health, "calc_dragon_knight_health");
		player.Health = player.MaxHealth;
		player.Mana = knight.GetFinalData("prop_dragon_knight_mana_base_value", level.mana, "calc_dragon_knight_mana");
		player.Damge = knight.GetFinalData("prop_dragon_knight_damage_base_value", level.damage, "calc_dragon_knight_damage");
		player.MagicDamge = knight.GetFinalData("prop_dragon_knight_magic_damage_base_value", level.magicDamage, "calc_dragon_knight_magic_damage");
		player.Defense = knight.GetFinalData("prop_dragon_knight_defense_base_value", level.defense, "calc_dragon_knight_defense");
	}

	/// <summary>
	/// A foe stands in the battle scene as its model (GUARDS_PATH + model, its clips named after it)
	/// and acts through the guard states.
	/// </summary>
	private static void AddGuard(RoundPlayer guard, string model)
	{
		guard.Model = model;
		Animation prefab = AssetManager.Instance.HandyLoad(GUARDS_PATH + model, typeof(Animation)) as Animation;
		DragonKnightController controller = DragonKnightSystem.Instance.Controller;
		guard.Animation = Object.Instantiate(prefab, controller == null ? null : controller.BattleScene.transform);
		StateMachine states = guard.StateMacine;
		states.AddState(new GuardStateIdleEvil(guard));
		states.AddState(new GuardStateAttackEvil(guard));
		states.AddState(new GuardStateSpellEvil(guard));
		states.AddState(new GuardStateUnderAttackEvil(guard));
		states.AddState(new GuardStateEnhanceEvil(guard));
		states.AddState(new GuardStateDeathEvil(guard));
		states.SetState("guard_idle");
		BattleManager.Instance.AddPlayer(guard);
	}
}
