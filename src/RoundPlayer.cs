using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fighter of a dragon knight battle: the player's knight (Moral) or a dungeon guard (Evil).
/// It holds the fighter's battle attributes, its buffs and the state machine of its guard states
/// (guard_idle, guard_attack, guard_spell, ...), which the packets of the battle manager drive.
/// Health is changed when a round is worked out (SetHurt); the packets then show the change.
/// </summary>
public class RoundPlayer
{
    public enum Camp
    {
        Moral,
        Evil,
    }

    private long _playerId;
    private Camp _camp;
    private StateMachine _stateMachine = new StateMachine();
    private List<BattleBuff> _buffs = new List<BattleBuff>();

    public RoundPlayer(long playerId, Camp camp)
    {
        _playerId = playerId;
        _camp = camp;
        SkillId = -1;
    }

    public long PlayerId
    {
        get { return _playerId; }
    }

    public Camp PlayerCamp
    {
        get { return _camp; }
    }

    /// <summary>
    /// The user the knight belongs to (DB_DragonKnight row id); 0 for a guard.
    /// </summary>
    public long Uid { get; set; }

    /// <summary>
    /// The name of the fighter's model; its clips are named after it ("&lt;model&gt;_attack").
    /// </summary>
    public string Model { get; set; }

    public Animation Animation { get; set; }

    public RoundPlayerHud Hud { get; set; }

    public StateMachine StateMacine
    {
        get { return _stateMachine; }
    }

    /// <summary>
    /// The skill of the round the fighter is casting; -1 for a normal attack.
    /// </summary>
    public long SkillId { get; set; }

    /// <summary>
    /// The active skills the fighter may cast (talent internal ids), in the order it tries them.
    /// </summary>
    public List<long> Skills = new List<long>();

    public int Health { get; set; }
    public int MaxHealth { get; set; }
    public int Mana { get; set; }
    public int Defense { get; set; }
    public int Damge { get; set; }
    public int MagicDamge { get; set; }
    public int FireDamge { get; set; }
    public int NatureDamge { get; set; }
    public int WaterDamge { get; set; }

    /// <summary>
    /// The damage that goes back to whoever hits this fighter with a physical attack.
    /// </summary>
    public int Rebund { get; set; }

    public bool IsDead
    {
        get { return Health <= 0; }
    }

    /// <summary>
    /// Adds value to the health (negative for damage), kept between 0 and MaxHealth.
    /// </summary>
    public void SetHurt(int value)
    {
        Health = Mathf.Clamp(Health + value, 0, MaxHealth);
    }

    public List<BattleBuff> GetAllBuffs()
    {
        return _buffs;
    }

    /// <summary>
    /// A buff the fighter already has only gets its rounds refreshed.
    /// </summary>
    public void AddBuff(BattleBuff buff)
    {
        for (int i = 0; i < _buffs.Count; i++)
        {
            if (_buffs[i].Equal(buff))
            {
                _buffs[i].Reset(buff);
                return;
            }
        }
        _buffs.Add(buff);
    }

    /// <summary>
    /// Counts one round off every buff and drops the ones that have run out.
    /// </summary>
    public void UpdateBuffs()
    {
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            _buffs[i].Attenuation();
            if (_buffs[i].IsFinish())
            {
                _buffs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Acts on a packet of the battle manager: attack, cast, take a hit or an enhance (the result
    /// is already in Health; the HUD shows it), or show a rebound.
    /// </summary>
    public void Receive(DragonKnightPacket packet)
    {
        if (packet is DragonKnightPacketAttack)
        {
            SkillId = -1;
            _stateMachine.SetState("guard_attack");
        }
        else if (packet is DragonKnightPacketSpell)
        {
            SkillId = ((DragonKnightPacketSpell)packet).SkillId;
            _stateMachine.SetState("guard_spell");
        }
        else if (packet is DragonKnightPacketUnderAttack)
        {
            ShowResult(((DragonKnightPacketUnderAttack)packet).Result);
            _stateMachine.SetState("guard_under_attack");
        }
        else if (packet is DragonKnightPacketEnhance)
        {
            ShowResult(((DragonKnightPacketEnhance)packet).Result);
            _stateMachine.SetState("guard_enhance");
        }
        else if (packet is DragonKnightPacketRebound)
        {
            ShowResult(((DragonKnightPacketRebound)packet).Result);
        }
    }

    private void ShowResult(RoundResult result)
    {
        if (Hud == null)
        {
            return;
        }
        Hud.SetHealth(Health, MaxHealth);
        if (result != null)
        {
            Hud.ShowValue(result.Value);
        }
    }

    public override string ToString()
    {
        return string.Format("[RoundPlayer: PlayerId={0}, Camp={1}, Health={2}]", PlayerId, PlayerCamp, Health);
    }
}
