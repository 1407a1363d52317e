// Stand-in for the game server's shop purchase (Item:buyConsumableItem): quantity of the offer
// shop_id go to the player's bag, paid in gold, or in the currency item that the offer names (the
// stores of the dragon knight dungeon); the reply's data holds the changed rows.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Item:buyConsumableItem")]
		void BuyItem(JObject param, JObject reply)
		{
			JToken shop = Config("shop.json")[(string)param["shop_id"]];
			long count = (long)param["quantity"];
			if (shop == null)
			{
				Refuse(reply, "offer " + param["shop_id"] + " is not sold");
				return;
			}
			// The currency item's internal id; 0 for gold.
			long currency = ItemId((string)shop["currency"]);
			JObject changed = new JObject();
			if (!Pay(reply, changed, currency, (long)shop["price"] * count))
				return;
			long itemId = (long)shop["item_internal_id"];
			JObject held = Row("consumables", "item_id", itemId);
			if (held == null)
			{
				held = new JObject { { "item_id", itemId }, { "quantity", 0 } };
				((JArray)_init["data"]["consumables"]).Add(held);
			}
			held["quantity"] = (long)held["quantity"] + count;
			if (changed["consumables"] == null)
				changed["consumables"] = new JArray();
			((JArray)changed["consumables"]).Add(held.DeepClone());
			reply["data"] = changed;
		}

		/// <summary>
		/// Takes amount of the player's gold (itemId 0) or of the held item itemId, the changed row
		/// going into changed; false, refused, when less is held.
		/// </summary>
		bool Pay(JObject reply, JObject changed, long itemId, long amount)
		{
			JObject row = itemId == 0 ? Row("user", "uid", (long)_player["uid"]) : Row("consumables", "item_id", itemId);
			string column = itemId == 0 ? "gold" : "quantity";
			if (row == null || (long)row[column] < amount)
			{
				Refuse(reply, amount + " of " + (itemId == 0 ? "gold" : "item " + itemId) + " are not held");
				return false;
			}
			row[column] = (long)row[column] - amount;
			changed[itemId == 0 ? "user" : "consumables"] = new JArray(row.DeepClone());
			return true;
		}
	}
}
