using System.Collections;

/// <summary>
/// The boss summoner: calls a world boss to the player's city tile.
/// </summary>
public class WorldBossUse : ItemBaseUse
{
	public WorldBossUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

	public WorldBossUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

	protected override void CustomUse(System.Action<bool, object> resultHandler)
	{
		Coordinate location = PlayerData.inst.CityData.Location;
		Hashtable extra = new Hashtable();
		extra["kingdom_id"] = location.K;
		extra["map_x"] = location.X;
		extra["map_y"] = location.Y;
		ItemBag.Instance.UseItem(Info.internalId, 1, extra, resultHandler);
	}
}
