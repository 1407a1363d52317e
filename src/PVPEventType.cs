/// <summary>
/// Explicit values from 0 to 2 tie each combat state to a fixed number.
/// </summary>
public enum PVPEventType
{
    Idle = 0, //空闲状态没有攻击目标
    Attack = 1, //攻击状态，有攻击目标
    Death = 2, // 死亡状态
}
