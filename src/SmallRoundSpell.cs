/*
 * Computes the effect of one skill cast on a list of targets. SmallRoundSpell.Create reads the
 * talent config for a skill id and returns a HealSpell for heal talents or a NormalDamgeSpell
 * otherwise; these differ only in result type and how the per-target value is calculated. Spell
 * builds one RoundResult per target, applies the value with SetHurt, attaches any talent buff,
 * takes mana, and applies self-rebound and physics rebound to the caster. Every computed number is
 * logged through BattleManager under iRound, so iRound must be assigned before Spell runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// 回血或伤血技能
/// </summary>
public class HealSpell : SmallRoundSpell
{
    /// <summary>
    ///  结果类型
    /// </summary>
    /// <value>The type of the result.</value>
    protected override RoundResult.ResultType ResultType
    {
        get
        {
            return RoundResult.ResultType.Heal;
        }
    }

    /// <summary>
    /// Heals use CalcSpellHeal, which ignores the target's defense; the defense is still written to
    /// the log.
    /// </summary>
    protected override int CalcResult(int magicDamge, double coefficient, RoundPlayer underAttacker)
    {
        int value = DamgeCalcUtils.CalcSpellHeal(magicDamge, coefficient);
        AddNormalLog(magicDamge, coefficient, underAttacker.Defense, value);
        return value;
    }
}

/// <summary>
/// 冲击波,光柱或者地裂技能
/// </summary>
public class NormalDamgeSpell : SmallRoundSpell
{
}

/// <summary>
/// 基础技能系统，实现普通的技能效果
/// </summary>
public class SmallRoundSpell
{
    protected virtual RoundResult.ResultType ResultType
    {
        get
        {
            return RoundResult.ResultType.SkillDamage;
        }
    }

    /// <summary>
    /// 是否有伤血的效果
    /// </summary>
    /// <returns></returns>
    protected bool HasDamage()
    {
        return Talent.HasDamge();
    }

    /// <summary>
    /// 获取伤害值
    /// </summary>
    /// <returns></returns>
    protected int GetDamage(RoundPlayer trigger)
    {
        // For elemental magic, the start value is MagicDamge plus a bonus worked out from the
        // element's stat and the caster's buffs.
        int talentBaseValue = trigger.MagicDamge;

        #region 属性计算

        int baseValue = 0;
        string type = Talent.magicType;
        // Physics damage ignores MagicDamge and elemental stats. Non-splash physics adds
        // activeValue2 and rounds up; splash physics uses Damge as is.
        if ("physics" == type)
        {
            //物理伤害
            if (!Talent.IsSplash())
            {
                return Mathf.CeilToInt(trigger.Damge + Talent.activeValue2);
            }
            return trigger.Damge;
        }

        bool isEvil = trigger.PlayerCamp == RoundPlayer.Camp.Evil;
        var buffs = trigger.GetAllBuffs();
        DB.DragonKnightData data = DB.DBManager.inst.DB_DragonKnight.Get(trigger.Uid);
        int buffBase = 0;
        //魔法伤害
        switch (type)
        {
            case "fire":
                //火属性伤害
                baseValue = trigger.FireDamge;
                buffBase = GetExtraDamge(baseValue, DB.DragonKnightAttibute.Type.FireDamge, isEvil, buffs, data);
                break;
            case "nature":
                //自然属性伤害
                baseValue = trigger.NatureDamge;
                buffBase = GetExtraDamge(baseValue, DB.DragonKnightAttibute.Type.NaturalDamge, isEvil, buffs, data);
                break;
            case "water":
                //水属性伤害
                baseValue = trigger.WaterDamge;
                buffBase = GetExtraDamge(baseValue, DB.DragonKnightAttibute.Type.WaterDamge, isEvil, buffs, data);
                break;
        }
        // An unrecognised magicType leaves buffBase at 0, so only MagicDamge is used.
        talentBaseValue += buffBase;

        #endregion

        if (!Talent.IsSplash())
        {
            // Example: MagicDamge 100, fire bonus 20 and activeValue2 15.5 give ceil(135.5) = 136.
            // For splash talents, activeValue2 is used instead as the splash ratio inside Spell.
            talentBaseValue = Mathf.CeilToInt(talentBaseValue + Talent.activeValue2);
        }
        return talentBaseValue;
    }

    /// <summary>
    /// 获取特殊属性伤害值
    /// </summary>
    /// <returns>The extra damge.</returns>
    /// <param name="baseValue">Base value.</param>
    /// <param name="type">Type.</param>
    /// <param name="isEvil">魔神阵营</param>
    /// <param name="buffs">魔神Buff</param>
    private int GetExtraDamge(int baseValue, DB.DragonKnightAttibute.Type type,
        bool isEvil = false, List<BattleBuff> buffs = null, DB.DragonKnightData dragonData = null)
    {
        int value = AttributeCalcHelper.Instance.CalcAttributeInBattle(baseValue, type, isEvil, buffs, dragonData);
        return value;
    }

    DragonKnightTalentInfo _talent;

    protected DragonKnightTalentInfo Talent
    {
        get
        {
            if (_talent == null)
            {
                // The talent is looked up once by SpellId and cached, so SpellId must be set
                // (Create does this) before the first access.
                _talent = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(SpellId);
            }
            return _talent;
        }
    }

    long _spellId;

    protected long SpellId
    {
        get
        {
            return _spellId;
        }
        set
        {
            _spellId = value;
        }
    }

    protected virtual int CalcResult(int magicDamge, double coefficient, RoundPlayer underAttacker)
    {
        int value = 0;
        // Physics damage takes the target's defense into account; spell damage uses only the
        // damage and the coefficient.
        if (Talent.magicType == "physics")
        {
            value = DamgeCalcUtils.CalcPhysicsDamge(magicDamge, underAttacker.Defense, coefficient);
        }
        else
        {
            value = DamgeCalcUtils.CalcSpellDamge(magicDamge, coefficient);
        }

        AddNormalLog(magicDamge, coefficient, underAttacker.Defense, value);

        return value;
    }

    protected void AddNormalLog(int magicDamge, double coefficient, int defendse, int value)
    {
        Hashtable log = new Hashtable();
        log.Add("type", "spell");
        log.Add("skill", Talent.internalId);
        log.Add("magicType", Talent.magicType);
        log.Add("magicDamge", magicDamge);
        log.Add("coefficient", coefficient);
        log.Add("defense", defendse);
        log.Add("value", value);
        // Each log entry is attached to the round held in iRound.
        BattleManager.Instance.AddRoundLogData(iRound, log);
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="trigger"></param>
    /// <param name="targets"></param>
    public List<RoundResult> Spell(RoundPlayer trigger, List<RoundPlayer> targets)
    {
        List<RoundResult> results = new List<RoundResult>();
        int firstValue = 0;
        RoundPlayer firstTarget = null;
        Hashtable data = new Hashtable();
        for (int i = 0; i < targets.Count; i++)
        {
            RoundPlayer under = targets[i];

            if (firstTarget == null)
            {
                firstTarget = under;
            }

            //计算效果结果
            RoundResult result = new RoundResult();
            result.Type = ResultType;
            if (HasDamage())
            {
                // Splash scaling applies only after an earlier target produced a negative value.
                // Until a nonzero value exists, each target is calculated in full.
                if (firstValue < 0)
                {
                    //溅射技能
                    if (i > 0 && Talent.IsSplash())
                    {
                        // The player id and loop index make these keys unique, so Hashtable.Add
                        // does not throw on repeated targets.
                        string logKeySuffix = under.PlayerId + "_" + i;
                        // Example: firstValue -200 with activeValue2 0.3 gives ceil(-60) = -60.
                        // Rounding up moves negative values toward zero.
                        result.Value = Mathf.CeilToInt(Talent.activeValue2 * firstValue);
                        data.Add("main_damge" + logKeySuffix, firstValue);
                        data.Add("splash" + logKeySuffix, result.Value);
                    }
                    else
                    {
                        result.Value = CalcResult(GetDamage(trigger), GetCoefficient(), under);
                    }
                }
                else
                {
                    result.Value = CalcResult(GetDamage(trigger), GetCoefficient(), under);
                }
            }
            else if (Talent.IsHeal())
            {
                // The heal branch runs only for talents with no damage effect.
                result.Value = CalcResult(GetDamage(trigger), GetCoefficient(), under);
            }
            // A zero value applies nothing and does not become the reference value for splash.
            if (result.Value != 0)
            {
                under.SetHurt(result.Value);
                // Only the first nonzero value is kept, which makes it the main-target value that
                // splash targets scale from.
                if (firstValue == 0)
                {
                    firstValue = result.Value;
                }
            }
            result.Target = under;

            //ResultFill由因份子重载
            ResultFill(result);
            results.Add(result);
        }
        // Mana is taken once per cast, whatever the number of targets, and the remaining amount is
        // logged.
        trigger.Mana -= Talent.manaCost;
        data.Add("mana", trigger.Mana);
        data.Add("isHeal", Talent.IsHeal());

        if (Talent.HasRebound())
        {
            // Self-rebound costs a fraction (activeValue3) of the caster's Health, rounded up.
            // Health 500 × 0.1 gives 50, applied as SetHurt(-50).
            int hurt = Mathf.CeilToInt(trigger.Health * Talent.activeValue3);
            trigger.SetHurt(-hurt);
            data.Add("rebund_spell", -hurt);
        }

        if (firstTarget != null)
        {
            if (Talent.magicType == "physics")
            {
                // Physics casts reflect the first target's Rebund back onto the caster. GetRebound
                // builds the matching result from targets[0].
                data.Add("rebund", -firstTarget.Rebund);
                trigger.SetHurt(-firstTarget.Rebund);
            }
        }

        BattleManager.Instance.AddRoundLogData(iRound, data);

        return results;
    }

    /// <summary>
    /// 反弹计算
    /// </summary>
    /// <returns>反弹结果</returns>
    /// <param name="trigger">释放者</param>
    /// <param name="targets">目标</param>
    public RoundResult GetRebound(RoundPlayer trigger, List<RoundPlayer> targets)
    {
        RoundResult result = null;
        // Only physics casts with at least one target produce a rebound result; every other cast
        // returns null.
        if (Talent.magicType == "physics" && targets.Count > 0)
        {
            result = new RoundResult();
            result.Target = trigger;
            result.Type = RoundResult.ResultType.Rebound;
            result.Value = -targets[0].Rebund;
        }
        return result;
    }

    /// <summary>
    /// Results the fill.
    /// </summary>
    /// <param name="result">Result.</param>
    protected virtual void ResultFill(RoundResult result)
    {
        if (Talent.buffId > 0)
        {
            // Each target gets its own newly created buff instance, lasting activeBuffRound
            // rounds.
            BattleBuff buff = BattleBuff.Create(Talent.buffId, Talent.activeBuffRound);
            result.AddBuff(buff);

            Hashtable log = new Hashtable();
            log.Add("buff", buff.BuffId);
            log.Add("duration", Talent.activeBuffRound);
            BattleManager.Instance.AddRoundLogData(iRound, log);
        }
    }

    protected double GetCoefficient()
    {
        return Talent.activeValue1;
    }

    public static SmallRoundSpell Create(long skillId)
    {
        DragonKnightTalentInfo info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(skillId);
        SmallRoundSpell spell = null;
        // Only heal talents get HealSpell. Every other talent, including physics ones, uses
        // NormalDamgeSpell, whose behaviour comes from the base class.
        if (info.IsHeal())
        {
            spell = new HealSpell();
        }
        else
        {
            spell = new NormalDamgeSpell();
        }
        spell.SpellId = skillId;
        return spell;
    }

    public IRound iRound;
}
