/// <summary>
/// Fifteen boost kinds numbered 0 to 14, with none as the last.
/// </summary>
public enum BoostType
{
    marchsize,
    attack,
    defense,
    resourceboost,
    foodboost,
    woodboost,
    oreboost,
    silverboost,
    gatherspeed,
    upkeepreduction,
    marchspeed,
    peaceshield,
    antiscout,
    alert,
    none
}
