using System.Collections.Generic;

/// <summary>
/// What a round does to one player: the change to its health (negative for damage, positive for a
/// heal) and the buffs it puts on.
/// </summary>
public class RoundResult
{
    public enum ResultType
    {
        None,
        Damage,
        SkillDamage,
        Heal,
        Rebound,
    }

    public ResultType Type = ResultType.None;

    public int Value;

    public RoundPlayer Target;

    private List<BattleBuff> _buffs = new List<BattleBuff>();

    public List<BattleBuff> Buffs
    {
        get { return _buffs; }
    }

    public void AddBuff(BattleBuff buff)
    {
        _buffs.Add(buff);
    }

    public override string ToString()
    {
        return string.Format("[RoundResult: Type={0}, Value={1}, Target={2}]", Type, Value, Target == null ? 0 : Target.PlayerId);
    }
}
