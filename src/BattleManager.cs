using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a dragon knight battle round by round. The fighters take turns in the order they were
/// added; each turn makes a SmallRound whose outcome is worked out at once (health, mana, buffs),
/// then played: the trigger gets its attack or spell packet, its hit packet makes the round send
/// the targets their packets, and once every target has reported Finish the round calls NextRound.
/// The battle is over when one side has nobody left standing.
/// </summary>
public class BattleManager
{
    /// <summary>
    /// A skipped battle is worked out in one go; this bounds it should neither side be able to
    /// bring the other down.
    /// </summary>
    private const int MAX_AUTO_ROUNDS = 500;

    private static BattleManager _instance;

    public static BattleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BattleManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Ticks the battle every frame.
    /// </summary>
    private class Ticker : MonoBehaviour
    {
        public BattleManager owner;

        void Update()
        {
            owner.Process();
        }
    }

    private BattleManager()
    {
        GameObject go = new GameObject("BattleManager");
        Object.DontDestroyOnLoad(go);
        go.AddComponent<Ticker>().owner = this;
    }

    private Dictionary<long, RoundPlayer> _players = new Dictionary<long, RoundPlayer>();
    private List<RoundPlayer> _order = new List<RoundPlayer>();
    private Dictionary<int, List<Hashtable>> _roundLogs = new Dictionary<int, List<Hashtable>>();
    private SmallRound _current;
    private int _hitGuid;
    private int _guid;
    private int _roundId;
    private int _turn;
    private bool _running;
    private bool _isFinish;

    /// <summary>
    /// True once the battle has ended with one side down.
    /// </summary>
    public bool IsFinish
    {
        get { return _isFinish; }
    }

    public bool IsRunning
    {
        get { return _running; }
    }

    /// <summary>
    /// The fighter acting in the current round.
    /// </summary>
    public RoundPlayer Trigger
    {
        get { return _current == null ? null : _current.Trigger; }
    }

    /// <summary>
    /// The main target of the current round.
    /// </summary>
    public long TargetId
    {
        get { return _current == null ? 0 : _current.MainTargetId; }
    }

    /// <summary>
    /// Puts a fighter into the coming battle; whoever sets the fight up adds both sides.
    /// </summary>
    public void AddPlayer(RoundPlayer player)
    {
        if (!_players.ContainsKey(player.PlayerId))
        {
            _order.Add(player);
        }
        _players[player.PlayerId] = player;
    }

    public RoundPlayer GetPlayer(long playerId)
    {
        RoundPlayer player;
        _players.TryGetValue(playerId, out player);
        return player;
    }

    /// <summary>
    /// The log entries of each round, by round GUID.
    /// </summary>
    public Dictionary<int, List<Hashtable>> RoundLogs
    {
        get { return _roundLogs; }
    }

    public void AddRoundLogData(IRound round, Hashtable data)
    {
        List<Hashtable> logs;
        if (!_roundLogs.TryGetValue(round.GUID, out logs))
        {
            logs = new List<Hashtable>();
            _roundLogs.Add(round.GUID, logs);
        }
        logs.Add(data);
    }

    /// <summary>
    /// Starts the battle with the fighters added, and plays its first round.
    /// </summary>
    public void Start()
    {
        if (_running || _order.Count == 0)
        {
            return;
        }
        _isFinish = false;
        _running = true;
        _turn = 0;
        PlayNextRound();
    }

    /// <summary>
    /// Cancels the battle: the round in play is dropped and the fighters are let go.
    /// </summary>
    public void Stop()
    {
        _running = false;
        if (_current != null)
        {
            SmallRound round = _current;
            _current = null;
            round.Destroy();
        }
        for (int i = 0; i < _order.Count; i++)
        {
            _order[i].StateMacine.Dispose();
        }
        _players.Clear();
        _order.Clear();
        _roundLogs.Clear();
    }

    /// <summary>
    /// Skips the show: works the whole battle out at once, then shows where it ended.
    /// </summary>
    public void AutoAttack()
    {
        if (_order.Count == 0)
        {
            return;
        }
        _isFinish = false;
        _running = true;
        _turn = 0;
        for (int i = 0; i < MAX_AUTO_ROUNDS && !IsOver(); i++)
        {
            RoundPlayer trigger = NextTrigger();
            if (trigger == null)
            {
                break;
            }
            SmallRound round = CreateRound(trigger);
            round.Destroy();
        }
        for (int i = 0; i < _order.Count; i++)
        {
            RoundPlayer player = _order[i];
            if (player.Hud != null)
            {
                player.Hud.SetHealth(player.Health, player.MaxHealth);
            }
            if (player.IsDead)
            {
                player.StateMacine.SetState("guard_death");
            }
        }
        FinishBattle();
    }

    /// <summary>
    /// A packet from a fighter: its hit makes the round hit the targets (once per round); a
    /// target's Finish counts toward the end of the round.
    /// </summary>
    public void SendPacket(DragonKnightPacket packet)
    {
        if (_current == null || _current.Trigger == null)
        {
            return;
        }

        if (packet is DragonKnightPacketHit || packet is DragonKnightPacketSpellHit)
        {
            if (packet.PlayerId != _current.Trigger.PlayerId || _hitGuid == _current.GUID)
            {
                return;
            }
            _hitGuid = _current.GUID;
            SmallRound round = _current;
            round.UnderAttack();

            // A guard that falls goes to its death clip and reports no Finish; it counts as done.
            int fallen = 0;
            List<RoundPlayer> targets = round.Targets;
            for (int i = 0; targets != null && i < targets.Count; i++)
            {
                if (targets[i].PlayerCamp == RoundPlayer.Camp.Evil && targets[i].IsDead)
                {
                    fallen++;
                }
            }
            for (int i = 0; i < fallen && _current == round; i++)
            {
                round.MarkFinish();
            }
        }
        else if (packet is DragonKnightPacketFinish)
        {
            List<RoundPlayer> targets = _current.Targets;
            if (_hitGuid != _current.GUID || targets == null)
            {
                return;
            }
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].PlayerId == packet.PlayerId)
                {
                    _current.MarkFinish();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Called by the round of guid when it has finished: the next round is played, or the battle
    /// ends when a side is down.
    /// </summary>
    public void NextRound(int guid)
    {
        if (_current == null || _current.GUID != guid)
        {
            return;
        }
        SmallRound done = _current;
        _current = null;
        done.Destroy();

        if (!_running)
        {
            return;
        }
        if (IsOver())
        {
            FinishBattle();
        }
        else
        {
            PlayNextRound();
        }
    }

    private void Process()
    {
        if (!_running)
        {
            return;
        }
        for (int i = 0; i < _order.Count; i++)
        {
            _order[i].StateMacine.Process();
        }
        if (_current != null)
        {
            _current.Process();
        }
    }

    private void PlayNextRound()
    {
        RoundPlayer trigger = NextTrigger();
        if (trigger == null)
        {
            FinishBattle();
            return;
        }
        _current = CreateRound(trigger);
        _current.Play();
    }

    private void FinishBattle()
    {
        _running = false;
        _isFinish = true;
    }

    /// <summary>
    /// Over when either side has nobody standing.
    /// </summary>
    private bool IsOver()
    {
        return GetFirstAlive(RoundPlayer.Camp.Moral) == null || GetFirstAlive(RoundPlayer.Camp.Evil) == null;
    }

    private RoundPlayer NextTrigger()
    {
        for (int i = 0; i < _order.Count; i++)
        {
            RoundPlayer player = _order[_turn % _order.Count];
            _turn++;
            if (!player.IsDead)
            {
                return player;
            }
        }
        return null;
    }

    private RoundPlayer GetFirstAlive(RoundPlayer.Camp camp)
    {
        for (int i = 0; i < _order.Count; i++)
        {
            if (_order[i].PlayerCamp == camp && !_order[i].IsDead)
            {
                return _order[i];
            }
        }
        return null;
    }

    private List<RoundPlayer> GetAlive(RoundPlayer.Camp camp)
    {
        List<RoundPlayer> list = new List<RoundPlayer>();
        for (int i = 0; i < _order.Count; i++)
        {
            if (_order[i].PlayerCamp == camp && !_order[i].IsDead)
            {
                list.Add(_order[i]);
            }
        }
        return list;
    }

    private static RoundPlayer.Camp Enemy(RoundPlayer.Camp camp)
    {
        return camp == RoundPlayer.Camp.Moral ? RoundPlayer.Camp.Evil : RoundPlayer.Camp.Moral;
    }

    /// <summary>
    /// The first skill of the trigger it has the mana for (the knight's also off cool-down), or -1
    /// for a normal attack.
    /// </summary>
    private long ChooseSkill(RoundPlayer trigger)
    {
        DragonKnightController controller = DragonKnightSystem.Instance.Controller;
        for (int i = 0; i < trigger.Skills.Count; i++)
        {
            long skillId = trigger.Skills[i];
            DragonKnightTalentInfo info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(skillId);
            if (info == null || trigger.Mana < info.manaCost)
            {
                continue;
            }
            if (trigger.PlayerCamp == RoundPlayer.Camp.Moral && controller != null && controller.BattleHud != null
                && controller.BattleHud.IsCoolingDown(skillId))
            {
                continue;
            }
            return skillId;
        }
        return -1;
    }

    /// <summary>
    /// Makes the trigger's round and works out its outcome: the results are already applied to
    /// the fighters when the round is returned.
    /// </summary>
    private SmallRound CreateRound(RoundPlayer trigger)
    {
        trigger.UpdateBuffs();

        RoundPlayer.Camp enemyCamp = Enemy(trigger.PlayerCamp);
        RoundPlayer target = GetFirstAlive(enemyCamp);

        SmallRound round = new SmallRound();
        round.GUID = ++_guid;
        round.RoundID = ++_roundId;
        round.Trigger = trigger;
        round.MainTargetId = target.PlayerId;
        round.IsNeedToValidate = trigger.PlayerCamp == RoundPlayer.Camp.Moral;

        long skillId = ChooseSkill(trigger);
        round.SkillId = skillId;
        trigger.SkillId = skillId;

        if (skillId > 0)
        {
            DragonKnightTalentInfo info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(skillId);
            bool friendly = info.IsMyself() || info.IsHeal();
            round.Type = SmallRound.RoundType.Skill;
            round.SetData("isHeal", info.IsHeal());
            round.SetData("targetIsEnemy", !friendly);

            List<RoundPlayer> targets;
            if (info.IsSplash())
            {
                targets = GetAlive(friendly ? trigger.PlayerCamp : enemyCamp);
                if (!friendly)
                {
                    // The main target is hit first; the others take the splash.
                    targets.Remove(target);
                    targets.Insert(0, target);
                }
            }
            else
            {
                targets = new List<RoundPlayer>();
                targets.Add(friendly ? trigger : target);
            }
            if (friendly)
            {
                round.MainTargetId = targets[0].PlayerId;
            }

            for (int i = 0; i < targets.Count; i++)
            {
                round.AddTarget(targets[i]);
            }

            SmallRoundSpell spell = SmallRoundSpell.Create(skillId);
            spell.iRound = round;
            List<RoundResult> results = spell.Spell(trigger, targets);
            for (int i = 0; i < results.Count; i++)
            {
                ApplyBuffs(results[i]);
                round.AddResult(results[i]);
            }
            RoundResult rebound = spell.GetRebound(trigger, targets);
            if (rebound != null)
            {
                round.AddResult(rebound);
            }
        }
        else
        {
            round.Type = SmallRound.RoundType.Attack;
            round.AddTarget(target);

            RoundResult result = new RoundResult();
            result.Type = RoundResult.ResultType.Damage;
            result.Target = target;
            result.Value = DamgeCalcUtils.CalcPhysicsDamge(trigger.Damge, target.Defense, 1.0);
            target.SetHurt(result.Value);
            round.AddResult(result);

            Hashtable log = new Hashtable();
            log.Add("type", "attack");
            log.Add("damge", trigger.Damge);
            log.Add("defense", target.Defense);
            log.Add("value", result.Value);

            if (target.Rebund > 0)
            {
                RoundResult rebound = new RoundResult();
                rebound.Type = RoundResult.ResultType.Rebound;
                rebound.Target = trigger;
                rebound.Value = -target.Rebund;
                trigger.SetHurt(rebound.Value);
                round.AddResult(rebound);
                log.Add("rebund", rebound.Value);
            }
            AddRoundLogData(round, log);
        }
        return round;
    }

    private static void ApplyBuffs(RoundResult result)
    {
        for (int i = 0; i < result.Buffs.Count; i++)
        {
            result.Target.AddBuff(result.Buffs[i]);
        }
    }
}
