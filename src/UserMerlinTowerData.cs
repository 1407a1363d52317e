using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's state in the Merlin tower (the row behind MerlinTowerPayload.UserData), handed to
/// the attack show with the fight so the show can build the floor's monster. Its members
/// (CurrentTowerMainInfo with the floor's MagicTowerMainInfo, IsInTower, HasMonster, magic, ...)
/// come with the tower's config table and payload.
/// </summary>
public class UserMerlinTowerData
{
    /// <summary>
    /// The floor the player is on (a MagicTowerMainInfo internal id).
    /// </summary>
    public long towerMainId;

    public bool IsInTower;

    /// <summary>
    /// Whether the floor's monster is still there (not yet beaten).
    /// </summary>
    public bool HasMonster;

    public long magic;
    public long capacity;
    public List<int> shopItems = new List<int>();

    /// <summary>
    /// The troops the player has in the tower; they may not exceed capacity.
    /// </summary>
    public long troopCount;

    /// <summary>
    /// Whether the player's gathering march at the tower mine took the dragon.
    /// </summary>
    public bool mineWithDragon;

    /// <summary>
    /// The floor's config row; null for an unknown floor.
    /// </summary>
    public MagicTowerMainInfo CurrentTowerMainInfo
    {
        get { return ConfigManager.inst.DB_MagicTowerMain.GetData(towerMainId); }
    }

    /// <summary>
    /// Takes the server's tower info; keys missing from data leave their state as it was.
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "tower_main_id", ref towerMainId);
        DatabaseTools.UpdateData(data, "in_tower", ref IsInTower);
        DatabaseTools.UpdateData(data, "has_monster", ref HasMonster);
        DatabaseTools.UpdateData(data, "magic", ref magic);
        DatabaseTools.UpdateData(data, "capacity", ref capacity);
        DatabaseTools.UpdateData(data, "troop_count", ref troopCount);
        DatabaseTools.UpdateData(data, "mine_with_dragon", ref mineWithDragon);
        if (data.ContainsKey("shop_items"))
        {
            shopItems.Clear();
            ArrayList items = data["shop_items"] as ArrayList;
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    int id = 0;
                    if (DatabaseTools.UpdateData(items[i], ref id))
                        shopItems.Add(id);
                }
            }
        }
    }
}
