/// <summary>
/// Declaration order sets the values, so new modes go at the end.
/// </summary>
public enum PVPMapMode
{
    Normal,      //正规模式
    Teleport,    //传送门模式
    Turret,      //炮台模式
    MultipleSpell, //复数技能模式
    SingleSpell,   //单个技能模式
}
