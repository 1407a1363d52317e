/// <summary>
/// Function types for the kingdom boss and the camp.
/// </summary>
public enum FuncType
{
    KingdomBoss, //王国Boss
    Pit //野蛮人营地
};
