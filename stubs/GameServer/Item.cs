// Stand-in for the game server's item calls on the player's data: using a held consumable, and
// buying one from a shop offer with gold and using it at once. An item whose use changes other rows
// (the hero's talent reset) changes them too, and a teleport used on a tile moves the player's city
// there; all changed rows go back in the reply's data.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Item:useConsumableItem")]
		void UseItem(JObject param, JObject reply)
		{
			long id = (long)param["item_id"];
			long count = (long)param["quantity"];
			JObject held = Row("consumables", "item_id", id);
			if (held == null || (long)held["quantity"] < count)
			{
				Refuse(reply, "item " + id + " is not held");
				return;
			}
			held["quantity"] = (long)held["quantity"] - count;
			JObject changed = new JObject { { "consumables", new JArray(held.DeepClone()) } };
			Use(id, param, changed);
			reply["data"] = changed;
		}

		[Action("Item:buyAndUseConsumableItem")]
		void BuyAndUseItem(JObject param, JObject reply)
		{
			JToken shop = Config("shop.json")[(string)param["shop_id"]];
			JObject user = Row("user", "uid", (long)_player["uid"]);
			long price = shop == null ? 0 : (long)shop["price"] * (long)param["quantity"];
			if (shop == null || (long)user["gold"] < price)
			{
				Refuse(reply, "offer " + param["shop_id"] + " can't be bought");
				return;
			}
			user["gold"] = (long)user["gold"] - price;
			JObject changed = new JObject { { "user", new JArray(user.DeepClone()) } };
			Use((long)shop["item_internal_id"], param, changed);
			reply["data"] = changed;
		}

		/// <summary>
		/// What using the item does beyond spending it. An altar summon gives the rewards picked
		/// (reward_ids); the hero's talent reset unlearns every talent of the talent page in use and
		/// gives back a point for each; a march speed-up shortens the march it is used on (SpeedUp.cs).
		/// </summary>
		void Use(long itemId, JObject param, JObject changed)
		{
			JToken item = Config("item.json")[itemId.ToString()];
			if ((string)item["type"] == "altar_summon")
			{
				if (changed["consumables"] == null)
					changed["consumables"] = new JArray();
				JArray items = (JArray)changed["consumables"];
				foreach (JToken id in (JArray)param["reward_ids"] ?? new JArray())
				{
					JToken reward = Config("altar_summon_reward_main.json")[(string)id];
					if (reward == null)
						continue;
					JObject held = Row("consumables", "item_id", (long)reward["item_id"]);
					if (held == null)
					{
						held = new JObject { { "item_id", (long)reward["item_id"] }, { "quantity", 0 } };
						((JArray)_init["data"]["consumables"]).Add(held);
					}
					held["quantity"] = (long)held["quantity"] + (long)reward["item_count"];
					items.Add(held.DeepClone());
				}
			}
			if ((string)item["type"] == "march_speedup")
				SpeedUpMarch(item, param, changed);
			if (param["map_x"] != null && param["map_y"] != null)
				TeleportCity(param, changed);
			if ((string)item["id"] != "item_hero_skill_reset")
				return;
			JObject hero = Row("hero", "uid", (long)_player["uid"]);
			long group = (long)hero["skill_group_id"];
			JArray talents = new JArray();
			foreach (JObject talent in (JArray)_init["data"]["talent"])
			{
				JArray groups = (JArray)talent["skill_group_ids"];
				JToken learned = groups.FirstOrDefault(g => (long)g == group);
				if (learned == null)
					continue;
				learned.Remove();
				hero["skill_points"] = (long)hero["skill_points"] + 1;
				talents.Add(talent.DeepClone());
			}
			changed["talent"] = talents;
			changed["hero"] = new JArray(hero.DeepClone());
		}
	}
}
