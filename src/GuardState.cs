/*
 * State objects for a guard player's state machine, each reporting the key it is registered under;
 * the Evil and Moral variants share keys. Evil states mostly play an animation on enter, then poll
 * Player.Animation in OnProcess and move to another state once it stops. Moral states act at once,
 * or after a one-second delay run by Utils.ExecuteInSecs. Many states switch back to "guard_idle"
 * when their action is done and send BattleManager a packet carrying the player's id. Moral states
 * that start a delayed callback keep its coroutine, so Dispose can stop it along with the player's
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardStateAttackEvil : AbstractGuardState
{
    public GuardStateAttackEvil(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_attack"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
		// The clip name is the player's model name plus "_attack"; OnProcess returns to idle once
		// no animation is playing.
		DragonKnightUtils.UpdateAndPlay(Player.Model + "_attack", Player);
	}

	public override void OnProcess()
	{
		// Checked on every OnProcess call; this state sends no packet when it returns to idle.
		if(!Player.Animation.isPlaying)
		{
			Player.StateMacine.SetState("guard_idle");
		}
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateAttackMoral : AbstractGuardState
{
    public GuardStateAttackMoral(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_attack"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
        // The target is whichever player BattleManager currently names; the blade trail plays on
        // the child "Action" under the target's animation object.
        var targetId          = BattleManager.Instance.TargetId;
        var target            = BattleManager.Instance.GetPlayer(targetId);
        
        DragonKnightSystem.Instance.Controller.BattleAudio.Play("Prefab/DragonKnight/Objects/SFX/dragon_knight_standard_atk_1", false);

        var attachPoint       = GuardVFXHelper.GetAttachPoint(target.Animation.gameObject, "Action");
        GuardVFXHelper.PlayVFX("Prefab/DragonKnight/Objects/VFX/fx_blade_trail", Vector3.zero, Vector3.zero, Vector3.one, attachPoint.transform);

        // The hit packet is sent and the state returns to idle within OnEnter, so OnProcess has
        // nothing to do.
        BattleManager.Instance.SendPacket(new DragonKnightPacketHit(Player.PlayerId));
		
		Player.StateMacine.SetState("guard_idle");
	}

	public override void OnProcess()
	{
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateDeathEvil : AbstractGuardState
{
    public GuardStateDeathEvil(RoundPlayer player) : base(player) { }

    public override string Key { get { return "guard_death"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
		DragonKnightUtils.UpdateAndPlay(Player.Model + "_death", Player);
	}

	public override void OnProcess()
	{
		if (!Player.Animation.isPlaying)
		{
			// Once the death clip stops, this leads to "guard_death_end" rather than to idle.
			Player.StateMacine.SetState("guard_death_end");
		}
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateEnhanceEvil : AbstractGuardState
{
    public GuardStateEnhanceEvil(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_enhance"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
		
	}

	public override void OnProcess()
	{
		// OnEnter starts nothing, so this moves on as soon as OnProcess finds no animation
		// playing: first to idle, then the finish packet is sent.
		if (!Player.Animation.isPlaying)
		{
			Player.StateMacine.SetState("guard_idle");
            BattleManager.Instance.SendPacket(new DragonKnightPacketFinish(Player.PlayerId));
		}
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateEnhanceMoral : AbstractGuardState
{
    public GuardStateEnhanceMoral(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_enhance"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

    UnityEngine.Coroutine _delayCoroutine;

	public override void OnEnter()
	{
        // After one second the finish packet is sent; clearing the field first marks the coroutine
        // as done, so Dispose will not try to stop it.
        _delayCoroutine       = Utils.ExecuteInSecs(1.0f, ()=> {
            _delayCoroutine   = null;
            BattleManager.Instance.SendPacket(new DragonKnightPacketFinish(Player.PlayerId));
        });
	}

	public override void OnProcess()
	{
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
        // Expects the player to be a RoundPlayerMoral; the effect is stopped whether or not the
        // delay has run.
        var player            = Player as RoundPlayerMoral;
        player.StopVFX();

        if (null != _delayCoroutine)
        {
            Utils.StopCoroutine(_delayCoroutine);
            _delayCoroutine   = null;
        }
	}
}

public class GuardStateIdleEvil : AbstractGuardState
{
    public GuardStateIdleEvil(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_idle"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
		Player.Animation.CrossFade("Idle");
	}

	public override void OnProcess()
	{
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateSpellEvil : AbstractGuardState
{
    public GuardStateSpellEvil(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_spell"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
        var skillId           = Player.SkillId;
        // With no talent info for the skill, nothing is queued, but OnProcess still returns to
        // idle once no animation is playing.
        var talentConfigInfo  = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(skillId);
        if (null == talentConfigInfo)
        {
            return;
        }

        // The animation named by the talent ID plays only when the HUD runs this callback for the
        // opponent's queued skill item.
        DragonKnightSystem.Instance.Controller.BattleHud.AddOppKillStackItem(skillId, () => {
            DragonKnightUtils.UpdateAndPlay(talentConfigInfo.ID, Player);
        });
	}

	public override void OnProcess()
	{
		if (!Player.Animation.isPlaying)
		{
			Player.StateMacine.SetState("guard_idle");
            BattleManager.Instance.SendPacket(new DragonKnightPacketFinish(Player.PlayerId));
		}
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateSpellMoral : AbstractGuardState
{
    public GuardStateSpellMoral(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_spell"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
        DragonKnightSystem.Instance.Controller.BattleAudio.Play("Prefab/DragonKnight/Objects/SFX/dragon_knight_activate_skill", false);

        // The cooldown starts at once, while the skill's effects wait for the callback of the
        // queued kill stack item.
        DragonKnightSystem.Instance.Controller.BattleHud.TriggerCoolDownTimer(Player.SkillId);
        DragonKnightSystem.Instance.Controller.BattleHud.AddKillStackItem(Player.SkillId, () => {
		    // Each of these early returns skips both the spell hit packet and the return to idle.
		    if (!DragonKnightSystem.Instance.IsReady)
		    { 
			    return;
		    }

		    var room = DragonKnightSystem.Instance.RoomManager.CurrentRoom;
		    if (!room.ContainsMonsters() && !room.ContainsPlayer())
		    {
			    return;
		    }

            var targetId          = BattleManager.Instance.TargetId;
            var target            = BattleManager.Instance.GetPlayer(targetId);
            
            if (null == target || !target.Animation || !target.Animation.gameObject)
            {
                return;
            }

		    // Loads the script for the skill being used
		    var configInfo = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(Player.SkillId);
		    if (null != configInfo) 
		    {
			    var path       = "Prefab/DragonKnight/Objects/Skills/" + configInfo.ID;
			    var script     = AssetManager.Instance.HandyLoad(path, null) as UnityEngine.TextAsset;
			    if (script)
			    {
                    Dictionary<string, GuardAction> actions   = null;
				    // The talent decides the root for attach-point lookup: the battle scene object
				    // for skills aimed at oneself, otherwise the target's animation object.
				    if (configInfo.IsMyself())
				    {
					    actions    = GuardEventDataParser.ParseActions(DragonKnightSystem.Instance.Controller.BattleScene.gameObject, script);
				    }
				    else
				    {
					    actions    = GuardEventDataParser.ParseActions(target.Animation.gameObject, script);
				    }

				    var enumerator = actions.GetEnumerator();
				    while (enumerator.MoveNext())
				    {
					    var guardAction = enumerator.Current.Value;
					    guardAction.Process(Player);
				    }
			    }
		    }

            // Reached even when no talent info or script was found, so the packet is still sent
            // even though no actions ran.
            BattleManager.Instance.SendPacket(new DragonKnightPacketSpellHit(Player.PlayerId));
		
		    Player.StateMacine.SetState("guard_idle");
        });
	}

	public override void OnProcess()
	{
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateUnderAttackEvil : AbstractGuardState
{
    public GuardStateUnderAttackEvil(RoundPlayer player) : base(player) { }

	public override string Key { get { return "guard_under_attack"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

	public override void OnEnter()
	{
        DragonKnightSystem.Instance.Controller.RoomHud.ShakeRoom();
		// With no health left, this goes straight to "guard_death" from OnEnter and never plays
		// the hit reaction.
		if (Player.Health <= 0)
		{
			Player.StateMacine.SetState("guard_death");
		}
		else
		{
			Player.Animation.CrossFade("UnderAttack");
		}
	}

	public override void OnProcess()
	{
		// The health test keeps a player with no health from being moved to idle.
		if (!Player.Animation.isPlaying && Player.Health > 0)
		{
			Player.StateMacine.SetState("guard_idle");
            BattleManager.Instance.SendPacket(new DragonKnightPacketFinish(Player.PlayerId));
		}
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
	}
}

public class GuardStateUnderAttackMoral : AbstractGuardState
{
    public GuardStateUnderAttackMoral(RoundPlayer player) : base(player) { }

    public override string Key { get { return "guard_under_attack"; } }

	public override System.Collections.Hashtable Data
	{
		get;
		set;
	}

    UnityEngine.Coroutine _delayCoroutine;

	public override void OnEnter()
	{
        // Plays a hit effect on this player and the attacker's skill effects at once, then chooses
        // the next state after one second.
        DragonKnightSystem.Instance.Controller.RoomHud.SamllShakeRoom();

        var player     = Player as RoundPlayerMoral;
        player.PlayerVFX("Prefab/DragonKnight/Objects/VFX/fx_moral_under_attack");

        PlaySkillVFX();

        _delayCoroutine    = Utils.ExecuteInSecs(1.0f, ()=> {
            player.StopVFX();
            _delayCoroutine   = null;
            // Health is read when the delay ends, not on enter: 0 or below leads to death,
            // anything else to idle, and the finish packet is sent in both cases.
            if (Player.Health <= 0)
		    {
			    Player.StateMacine.SetState("guard_death");
		    }
		    else
		    {
			    Player.StateMacine.SetState("guard_idle");
		    }
            BattleManager.Instance.SendPacket(new DragonKnightPacketFinish(Player.PlayerId));
        });
	}

	public override void OnProcess()
	{
	}

	public override void OnExit()
	{
	}

	public override void Dispose()
	{
        var player            = Player as RoundPlayerMoral;
        player.StopVFX();

        // Stopping the coroutine here keeps its callback from changing state or sending a packet
        // after Dispose.
        if (null != _delayCoroutine)
        {
            Utils.StopCoroutine(_delayCoroutine);
            _delayCoroutine   = null;
        }
	}

    void PlaySkillVFX()
    {
        // Get attacker
        var attacker  = BattleManager.Instance.Trigger;
        // The attacker is BattleManager.Trigger; without it, or without its animation object, no
        // skill effects play.
        if (null == attacker || null == attacker.Animation || null == attacker.Animation.gameObject)
        {
            return;
        }

        // Loads the visual effects for the attacker's skill
		var configInfo    = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(attacker.SkillId);
		if (null == configInfo)
        {
            return;
        }

		// The effects for the hit come from a script in the UnderAttack folder named by the
		// attacker's talent ID, and they are rooted at the battle scene object rather than at this
		// player.
		var path          = "Prefab/DragonKnight/Objects/UnderAttack/" + configInfo.ID;
		var script        = AssetManager.Instance.HandyLoad(path, null) as UnityEngine.TextAsset;
		if (!script)
        {
            return;
        }

		var actions       = GuardEventDataParser.ParseActions(DragonKnightSystem.Instance.Controller.BattleScene.gameObject, script);
		var enumerator    = actions.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var guardAction = enumerator.Current.Value;
			// Each action is processed with this player, even though the script was chosen by the
			// attacker's skill.
			guardAction.Process(Player);
		}
    }
}
