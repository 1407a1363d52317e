/// <summary>
/// One floor of the Merlin tower (a config row): its level, the monster guarding it (0 on the top
/// floor, which has none), and its mine: level, gathering speed (resources a second) and how long
/// one gathering lasts (seconds).
/// </summary>
public class MagicTowerMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int Level;

    [Config(Name = "tower_monster_id")]
    public long TowerMonsterId;

    [Config(Name = "mine_level")]
    public int MineLevel;

    [Config(Name = "speed")]
    public int Speed;

    [Config(Name = "gather_time")]
    public int GratherTime;

    /// <summary>
    /// The prefab of the floor's monster model, under Prefab/MerlinTower/.
    /// </summary>
    [Config(Name = "model")]
    public string model;

    public string ModelPath
    {
        get { return "Prefab/MerlinTower/" + model; }
    }
}

public class ConfigMagicTowerMain : ConfigTable<MagicTowerMainInfo>
{
    /// <summary>
    /// Null for an unknown floor.
    /// </summary>
    public MagicTowerMainInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
