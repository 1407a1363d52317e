using UnityEngine;
using System.Collections.Generic;
using DB;

/// <summary>
/// A Battle Buff.
/// </summary>
public class BattleBuff
{
    /// <summary>
    /// Stamps the creation time from Unity's Time.time, the seconds since the game started.
    /// </summary>
    public BattleBuff()
    {
        _ctime = Time.time;
        _isCreate = true;
    }

    /// <summary>
    /// 属性值
    /// </summary>
    private int _value;

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <value>The value.</value>
    public int Value
    {
        get
        {
            return _value;
        }
    }

    /// <summary>
    /// 类型
    /// </summary>
    private DragonKnightAttibute.Type _type;

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    /// <value>The type.</value>
    public DragonKnightAttibute.Type Type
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

    /// <summary>
    /// 加载时间
    /// </summary>
    private float _ctime;

    /// <summary>
    /// Gets the c time.
    /// </summary>
    /// <value>The c time.</value>
    public float CTime
    {
        get
        {
            return _ctime;
        }
    }

    /// <summary>
    /// 持续回合
    /// </summary>
    private int _duration;

    /// <summary>
    /// Buff是否可以释放
    /// </summary>
    /// <returns><c>true</c> if this instance is finish; otherwise, <c>false</c>.</returns>
    public bool IsFinish()
    {
        // A buff created with 0 or fewer rounds counts as finished right away.
        return _duration <= 0;
    }

    private long _buffId;

    /// <summary>
    /// Gets the buff identifier.
    /// </summary>
    /// <value>The buff identifier.</value>
    public long BuffId
    {
        get
        {
            return _buffId;
        }
    }

    /// <summary>
    /// 判定是否相同
    /// </summary>
    /// <returns><c>true</c>, if equal was ased, <c>false</c> otherwise.</returns>
    /// <param name="other">Other.</param>
    public bool Equal(BattleBuff other)
    {
        // Two buffs are the same when their ids match, whatever their values or rounds left; a
        // null other throws.
        return other._buffId == _buffId;
    }

    /// <summary>
    /// 重置周期
    /// </summary>
    /// <param name="other">Other.</param>
    public void Reset(BattleBuff other)
    {
        // Refreshes only the rounds left, so when the same buff is applied again it keeps its
        // existing benefits.
        _duration = other._duration;
    }

    /// <summary>
    /// 时间衰减
    /// </summary>
    public void Attenuation()
    {
        _duration--;
    }

    private Dictionary<string, float> _benefits = new Dictionary<string, float>();

    /// <summary>
    /// Gets or sets the benefits.
    /// </summary>
    /// <value>The benefits.</value>
    public Dictionary<string, float> Benefits
    {
        get
        {
            return _benefits;
        }
        set
        {
            _benefits = value;
        }
    }

    public float GetBenefit(string key)
    {
        if (_benefits.ContainsKey(key))
        {
            return _benefits[key];
        }

        return 0f;
    }

    /// <summary>
    /// A repeated property id overwrites the earlier value instead of adding to it.
    /// </summary>
    private void AddBenefit(string key, float value)
    {
        if (!_benefits.ContainsKey(key))
        {
            _benefits.Add(key, value);
        }
        else
        {
            _benefits[key] = value;
        }
    }

    /// <summary>
    /// 是否新创建，仅供战斗系统内部使用
    /// </summary>
    private bool _isCreate = true;

    /// <summary>
    /// Create the specified buffId and round.
    /// </summary>
    /// <param name="buffId">Buff identifier.</param>
    /// <param name="round">Round.</param>
    public static BattleBuff Create(long buffId, int round)
    {
        // The benefit list comes from the talent buff config table; a missing row is not checked
        // here.
        DragonKnightTalentBuffInfo info = ConfigManager.inst.DBDragonKnightTalentBuff.GetData(buffId);
        var pairs = info.Benefit.GetBenefitsPairs(false);
        BattleBuff buff = new BattleBuff();
        buff._buffId = buffId;
        for (int i = 0; i < pairs.Count; i++)
        {
            Benefits.BenefitValuePair pair = pairs[i];
            // Pairs with no property definition are skipped, because their id is the dictionary
            // key.
            if (pair != null && pair.propertyDefinition != null)
            {
                buff.AddBenefit(pair.propertyDefinition.ID, pair.value);
            }
        }
        buff._duration = round;

        return buff;
    }
}
