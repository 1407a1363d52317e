/// <summary>
/// Where the world map's monster models live: one prefab per monster type.
/// </summary>
public static class ConfigWorldEncounter
{
    private const string MONSTER_PREFAB_PATH = "Prefab/Monster/";

    public static string GetMonsterPrefabPath(string type)
    {
        return MONSTER_PREFAB_PATH + type;
    }
}
