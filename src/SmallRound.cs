/*
 * Runs one turn step for a single attacker and its targets, moving through the State values: Play
 * sends an attack or spell packet to the trigger, UnderAttack sends hit or enhance packets to
 * every target (plus a rebound packet back to the trigger), and Finish hands control back to
 * BattleManager.NextRound. After UnderAttack, either a one-second timer polled by Process or
 * MarkFinish reaching one call per target triggers Finish. Finish only acts in the UnderAttack
 * state, so whichever path gets there first advances the battle and later calls do nothing.
 * Targets, Results, Trigger and SkillId must be set before Play; GetValidateData later packs them
 * for server checking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;
using System;

/// <summary>
/// 小回合。
/// </summary>
public class SmallRound : IRound
{
    public enum RoundType
    {
        None,
        Attack,
        Skill,
    }

    private enum State
    {
        None,  //无
        Init,  //已经初始化完毕
        Attacking,  //攻击中
        Spell,  //技能释放
        Hit,  //击中
        UnderAttack, //被攻击
        Finish,  //完成
    }

    #region Variable

    private RoundPlayer _trigger; //回合发起者
    private List<RoundPlayer> _targets; //回合目标者
    private List<RoundResult> _results; //结果

    private RoundType _type = RoundType.Attack; //item type
    private bool _isFinish;
    private bool _isRunning;
    private float _time = 1f; //小回合时间
    private float _timeStamp;
    private bool _flag; //开关

    private int _finishFlag; //完成行为标志
    private bool _underAttackFlag; //被击打标示，用于控制多次被击打情况，发生在小回合多次转换的情况

    private long _skillId = -1; //技能ID

    /// <summary>
    /// Free-form per-round flags read by Spell and GetDragonKnightPacket. "isHeal" and
    /// "targetIsEnemy" are read as bool, and an unset key reads as false.
    /// </summary>
    private Dictionary<string, object> _datas = new Dictionary<string, object>();

    /// <summary>
    /// Play moves this to Attacking or Spell and UnderAttack moves it to UnderAttack. Finish only
    /// acts from UnderAttack, which makes repeated Finish calls harmless.
    /// </summary>
    private State _state = State.Init; //状态标志
    private bool _isNeedToValidate;

    #endregion

    #region Public Methods

    #region 扩展，本人意向数据

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="data"></param>
    public void SetData(string key, object data)
    {
        // Adding a key that already exists overwrites its value instead of throwing.
        if (!_datas.ContainsKey(key))
        {
            _datas.Add(key, data);
        }
        else
        {
            _datas[key] = data;
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key"></param>
    /// <returns></returns>
    public T GetData<T>(string key)
    {
        if (_datas.ContainsKey(key))
        {
            // The stored object is cast directly. Asking for a type that differs from the stored
            // value's type throws InvalidCastException.
            return (T)_datas[key];
        }
        // A missing key gives default(T): false for bool, null for reference types.
        return default(T);
    }

    #endregion

    #endregion

    private long _mainTargetId;
    private int _roundId;

    /// <summary>
    /// 验证用数据
    /// </summary>
    public long MainTargetId
    {
        get
        {
            return _mainTargetId;
        }
        set
        {
            _mainTargetId = value;
        }
    }

    /// <summary>
    /// 回合ID
    /// </summary>
    public int RoundID
    {
        get
        {
            return _roundId;
        }
        set
        {
            _roundId = value;
        }
    }

    /// <summary>
    /// 是否需要验证
    /// </summary>
    public bool IsNeedToValidate
    {
        get
        {
            return _isNeedToValidate;
        }
        set
        {
            _isNeedToValidate = value;
        }
    }

    /// <summary>
    /// 获取需发送到服务端的小回合数据
    /// </summary>
    /// <returns></returns>
    public Hashtable GetValidateData()
    {
        // Rounds not flagged for validation send nothing, and callers must handle the null.
        if (!_isNeedToValidate)
        {
            return null;
        }

        string skillStr = string.Empty;
        string underAttackStr = GetUnderAttackId();
        // With SkillId 101 and hit ids "5,7", the skill entry is "101_5,7". For a normal attack
        // (SkillId -1) the "skill" key is left out and only "target" is sent.
        if (_skillId > 0)
        {
            skillStr = _skillId.ToString();
            if (!string.IsNullOrEmpty(underAttackStr))
            {
                skillStr = skillStr + "_" + underAttackStr;
            }
        }
        string target = MainTargetId.ToString();

        Hashtable datas = new Hashtable();
        if (!string.IsNullOrEmpty(skillStr))
        {
            datas.Add("skill", skillStr);
        }
        datas.Add("target", target);
        return datas;
    }

    /// <summary>
    /// 获取被攻击者ID
    /// </summary>
    /// <returns></returns>
    private string GetUnderAttackId()
    {
        string underStr = string.Empty;
        bool showTargetHpBar = true;
        DragonKnightTalentInfo info = null; ;
        // Splash talents report only the main target. Every other round lists each hit player
        // found in Results.
        if (SkillId > 0)
        {
            info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(SkillId);
            showTargetHpBar = !info.IsSplash();
        }
        if (showTargetHpBar)
        {
            // Entries whose target is the trigger itself (for example a rebound result) are
            // skipped. Results for targets 5, 7 and trigger 3 give "5,7".
            for (int i = 0; i < _results.Count; i++)
            {
                if (_trigger.PlayerId == _results[i].Target.PlayerId)
                {
                    continue;
                }
                underStr += _results[i].Target.PlayerId;
                if (i + 1 < _results.Count)
                {
                    underStr += ",";
                }
            }
            // If the last result was the skipped trigger, a trailing comma remains, such as "5,".
            // This trim removes it.
            underStr = underStr.TrimEnd(',');
        }
        else
        {
            underStr = _mainTargetId.ToString();
        }

        return underStr;
    }

    #region Common

    #region Property

    #region Setter/Getter

    public long SkillId
    {
        get
        {
            return _skillId;
        }
        set
        {
            _skillId = value;
        }
    }

    public RoundPlayer Trigger
    {
        get
        {
            return _trigger;
        }
        set
        {
            _trigger = value;
        }
    }

    public List<RoundPlayer> Targets
    {
        get
        {
            return _targets;
        }
        set
        {
            _targets = value;
        }
    }

    public List<RoundResult> Results
    {
        get
        {
            return _results;
        }
        set
        {
            _results = value;
        }
    }



    #endregion

    /// <summary>
    /// The list is created on first use, and a player already present is not added a second time.
    /// </summary>
    public void AddTarget(RoundPlayer unit)
    {
        if (_targets == null)
        {
            _targets = new List<RoundPlayer>();
        }

        if (!_targets.Contains(unit))
        {
            _targets.Add(unit);
        }
    }

    public void AddResult(RoundResult result)
    {
        if (_results == null)
        {
            _results = new List<RoundResult>();
        }

        if (!_results.Contains(result))
        {
            _results.Add(result);
        }
    }

    public RoundType Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }
    #region IRoundItem

    public bool IsFinish
    {
        set
        {
            _isFinish = value;
        }
        get
        {
            return _isFinish;
        }
    }
    public bool IsRunning
    {
        set
        {
            _isRunning = value;
        }
        get
        {
            return _isRunning;
        }
    }

    /// <summary>
    /// Polled repeatedly while the round runs. It does nothing until UnderAttack sets _flag and the
    /// timestamp.
    /// </summary>
    public void Process()
    {
        if (!_flag)
        {
            return;
        }

        if (Time.time - _timeStamp >= _time)
        {
            // Clearing the flag first means the timer path calls Finish only once, even if polling
            // continues.
            _flag = false;
            Finish();
        }
    }

    /// <summary>
    /// Counts one completion per target. With 3 targets, the third call finishes the round, and an
    /// empty target list finishes at once.
    /// </summary>
    public void MarkFinish()
    {
        if (_targets.Count == 0)
        {
            Finish();
            return;
        }

        _finishFlag++;

        if (_finishFlag >= _targets.Count)
        {
            Finish();
        }
    }

    public void Finish()
    {
        // Finish can be reached from the timer, from MarkFinish, or directly. The state check lets
        // only the first call after UnderAttack mark the round done and call NextRound.
        if (_state == State.UnderAttack)
        {
            IsFinish = true;
            _state = State.Finish;
            BattleManager.Instance.NextRound(GUID);
        }
    }

    public void Play()
    {
        IsRunning = true;

        if (Trigger == null)
        {
            Finish();
            return;
        }

        // SkillId stays at -1 unless a skill was assigned, so any positive id selects the spell
        // path.
        if (SkillId > 0)
        {
            Spell();
        }
        else
        {
            NormalAttack();
        }
    }

    #endregion

    #endregion

    #region Spell

    /// <summary>
    /// 施法
    /// </summary>
    public void Spell()
    {
        _state = State.Spell;
        DragonKnightPacketSpell packet = new DragonKnightPacketSpell(GUID, _trigger.PlayerId);
        packet.SkillId = SkillId;
        // Both flags come from SetData; if they were never set, they are sent as false.
        packet.IsHeal = GetData<bool>("isHeal");
        packet.TargetIsEnemy = GetData<bool>("targetIsEnemy");
        _trigger.Receive(packet);
    }

    #endregion

    #region 攻击表演

    /// <summary>
    /// 普通攻击
    /// </summary>
    public void NormalAttack()
    {
        _state = State.Attacking;
        _trigger.Receive(new DragonKnightPacketAttack(GUID, _trigger.PlayerId));
    }

    #endregion

    #region 被打

    /// <summary>
    /// 受到攻击
    /// </summary>
    public void UnderAttack()
    {
        if (_targets == null || _targets.Count == 0)
        {
            Finish();
            return;
        }

        // This guard stops hit packets from being sent a second time when the round is driven into
        // UnderAttack more than once.
        if (_underAttackFlag)
        {
            return;
        }

        _state = State.UnderAttack;

        _underAttackFlag = true;

        for (int i = 0; i < _targets.Count; i++)
        {
            RoundResult result = GetResult(_targets[i].PlayerId);

            _targets[i].Receive(GetDragonKnightPacket(_targets[i].PlayerId, result));
        }
        // The trigger gets an extra packet only when Results contains a Rebound entry aimed at the
        // trigger itself.
        RoundResult roundResult = GetResult(Trigger.PlayerId);
        if (roundResult != null && roundResult.Type == RoundResult.ResultType.Rebound)
        {
            Trigger.Receive(new DragonKnightPacketRebound(RoundID, Trigger.PlayerId, roundResult));
        }

        // Starts the fallback timer that Process checks against _time (1 second).
        _timeStamp = Time.time;
        _flag = true;
    }

    /// <summary>
    /// 获取目标的数据包
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    private DragonKnightPacket GetDragonKnightPacket(long playerId, RoundResult result)
    {
        DragonKnightPacket packet = null;
        bool isEnemy = GetData<bool>("targetIsEnemy");
        // A skill aimed at non-enemies (for example a heal or buff) produces an enhance packet.
        // Normal attacks and hostile skills produce an under-attack packet.
        if (SkillId > 0 && !isEnemy)
        {
            packet = new DragonKnightPacketEnhance(GUID, playerId, result);
        }
        else
        {
            packet = new DragonKnightPacketUnderAttack(GUID, playerId, result);
        }
        return packet;
    }

    #endregion

    /// <summary>
    /// 根据角色ID获取一个回合的结果
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    private RoundResult GetResult(long playerId)
    {
        // Returns the first result for the player, or null if there is none, so callers must check
        // for null.
        for (int i = 0; i < Results.Count; i++)
        {
            if (Results[i].Target.PlayerId == playerId)
            {
                return Results[i];
            }
        }
        return null;
    }

    #region GC

    public void Destroy()
    {
        Clear();
    }

    /// <summary>
    /// Puts the round fields back to their start values, except that _type becomes None instead of
    /// the initial Attack.
    /// </summary>
    private void Reset()
    {
        _trigger = null;
        _targets = null;
        _results = null;
        _isFinish = false;
        _isRunning = false;
        _finishFlag = 0;
        _time = 1f;
        _timeStamp = 0f;
        _flag = false;
        _skillId = -1;
        _type = RoundType.None;
    }

    public int GUID { get; set; }

    private void Clear()
    {
        Reset();
        // Subclasses hook into OnClear, which runs after the base fields are reset.
        OnClear();
    }

    public override string ToString()
    {
        return string.Format("[BaseRound: SkillId={0}, Trigger={1}, Targets={2}, Results={3}, Type={4}, IsFinish={5}, IsRunning={6}]", SkillId, Trigger, Targets, Results, Type, IsFinish, IsRunning);
    }


    #endregion

    protected virtual void OnClear()
    {
    }

    #endregion

}
