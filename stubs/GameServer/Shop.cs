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
			long price = (long)shop["price"] * count;
			JObject changed = new JObject();
			string currency = (string)shop["currency"];
			if (string.IsNullOrEmpty(currency))
			{
				JObject user = Row("user", "uid", (long)_player["uid"]);
				if ((long)user["gold"] < price)
				{
					Refuse(reply, "offer " + param["shop_id"] + " costs more gold than is held");
					return;
				}
				user["gold"] = (long)user["gold"] - price;
				changed["user"] = new JArray(user.DeepClone());
			}
			else
			{
				JObject paid = null;
				foreach (JProperty item in Config("item.json").Properties())
				{
					if ((string)item.Value["id"] == currency)
						paid = Row("consumables", "item_id", long.Parse(item.Name));
				}
				if (paid == null || (long)paid["quantity"] < price)
				{
					Refuse(reply, "offer " + param["shop_id"] + " costs more " + currency + " than is held");
					return;
				}
				paid["quantity"] = (long)paid["quantity"] - price;
				changed["consumables"] = new JArray(paid.DeepClone());
			}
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
	}
}
