/// <summary>
/// A treasure map: one is used at once; the server's reply (the treasure's place) goes to the
/// handler.
/// </summary>
public class TreasureMapUse : ItemBaseUse
{
	public TreasureMapUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

	public TreasureMapUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

	protected override void CustomUse(System.Action<bool, object> resultHandler)
	{
		DirectlyUse(resultHandler);
	}
}
