// Stand-in for the game server's gem calls. Refining (Blacksmith:combineGem): the player's gem
// gem_item_id eats the gems listed in items, out of a socket and of its slot type, gaining each
// one's exp_contain and the experience it held; whenever its experience reaches exp_req_to_next it
// becomes the next level's row of the gem table (the same gem one level up). Sockets: a gem goes
// into socket gem_slot_id of the piece equipment_item_id of bag bag_type (embedGem), comes back out
// for a reclaim item, bought with gold when shop_id names the offer (removeGem), or is destroyed
// (destroyGem). The reply's data holds the changed rows, its remove part the gems gone.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Blacksmith:combineGem")]
		void RefineGem(JObject param, JObject reply)
		{
			JObject gems = Config("equipment_gem.json");
			JObject gem = Row("gem", "id", (long)param["gem_item_id"]);
			if (gem == null)
			{
				Refuse(reply, "gem " + param["gem_item_id"] + " is not held");
				return;
			}
			JToken config = gems[(string)gem["config_id"]];
			long exp = (long)gem["exp"];
			JArray eaten = new JArray();
			foreach (JToken id in (JArray)param["items"] ?? new JArray())
			{
				JObject food = Row("gem", "id", (long)id);
				if (food == null || (long)id == (long)gem["id"] || (int)food["inlaid"] != 0 || (string)gems[(string)food["config_id"]]["slot_type"] != (string)config["slot_type"])
				{
					Refuse(reply, "gem " + id + " can't be fed");
					return;
				}
				exp += (long)gems[(string)food["config_id"]]["exp_contain"] + (long)food["exp"];
				eaten.Add(food);
			}
			foreach (JObject food in eaten)
				((JArray)_init["data"]["gem"]).Remove(food);
			long configId = (long)gem["config_id"];
			while ((long)config["exp_req_to_next"] > 0 && exp >= (long)config["exp_req_to_next"])
			{
				JToken next = gems[(configId + 1).ToString()];
				if (next == null || (string)next["slot_type"] != (string)config["slot_type"] || (string)next["gem_type"] != (string)config["gem_type"] || (int)next["level"] != (int)config["level"] + 1)
					break;
				exp -= (long)config["exp_req_to_next"];
				configId++;
				config = next;
			}
			gem["config_id"] = configId;
			gem["exp"] = exp;
			JArray ids = new JArray();
			foreach (JObject food in eaten)
				ids.Add(food["id"]);
			reply["payload"] = new JObject { { "success", true }, { "item_id", gem["id"] } };
			reply["data"] = new JObject { { "gem", new JArray(gem.DeepClone()) }, { "remove", new JObject { { "gem", ids } } } };
		}

		[Action("Blacksmith:embedGem")]
		void EmbedGem(JObject param, JObject reply)
		{
			JObject piece = SocketedPiece(param, reply);
			JObject gem = Row("gem", "id", (long)param["gem_item_id"]);
			if (piece == null)
				return;
			if (gem == null || (int)gem["inlaid"] != 0 || piece["gems"][(string)param["gem_slot_id"]] != null)
			{
				Refuse(reply, "gem " + param["gem_item_id"] + " can't go into the socket");
				return;
			}
			piece["gems"][(string)param["gem_slot_id"]] = gem["id"];
			gem["inlaid"] = 1;
			reply["data"] = new JObject { { InventoryTable(param), new JArray(piece.DeepClone()) }, { "gem", new JArray(gem.DeepClone()) } };
		}

		[Action("Blacksmith:removeGem")]
		void ReclaimGem(JObject param, JObject reply)
		{
			JObject piece = SocketedPiece(param, reply);
			JObject gem = SocketedGem(piece, param, reply);
			if (gem == null)
				return;
			JObject shop = (JObject)Config("shop.json").Properties().First(p => (string)p.Value["id"] == "shopitem_gemstone_reclaim").Value;
			JObject changed = new JObject();
			// With shop_id the reclaim item is bought with gold and spent at once.
			bool buy = param["shop_id"] != null;
			if (!Pay(reply, changed, buy ? 0 : (long)shop["item_internal_id"], buy ? (long)shop["price"] : 1))
				return;
			((JObject)piece["gems"]).Remove((string)param["gem_slot_id"]);
			gem["inlaid"] = 0;
			changed[InventoryTable(param)] = new JArray(piece.DeepClone());
			changed["gem"] = new JArray(gem.DeepClone());
			reply["data"] = changed;
		}

		[Action("Blacksmith:destroyGem")]
		void DestroyGem(JObject param, JObject reply)
		{
			JObject piece = SocketedPiece(param, reply);
			JObject gem = SocketedGem(piece, param, reply);
			if (gem == null)
				return;
			((JObject)piece["gems"]).Remove((string)param["gem_slot_id"]);
			((JArray)_init["data"]["gem"]).Remove(gem);
			reply["data"] = new JObject { { InventoryTable(param), new JArray(piece.DeepClone()) }, { "remove", new JObject { { "gem", new JArray(gem["id"]) } } } };
		}

		/// <summary>The gem in the piece's socket that the call names; null, refused, when there is none.</summary>
		JObject SocketedGem(JObject piece, JObject param, JObject reply)
		{
			JToken id = piece == null ? null : piece["gems"][(string)param["gem_slot_id"]];
			if (id == null)
			{
				if (piece != null)
					Refuse(reply, "socket " + param["gem_slot_id"] + " is empty");
				return null;
			}
			return Row("gem", "id", (long)id);
		}

		static string InventoryTable(JObject param)
		{
			return (int)param["bag_type"] == 1 ? "dragon_knight_inventory" : "hero_inventory";
		}

		/// <summary>The player's piece whose socket the call names; null, refused, when the piece has no such socket.</summary>
		JObject SocketedPiece(JObject param, JObject reply)
		{
			JObject piece = Row(InventoryTable(param), "item_id", (long)param["equipment_item_id"]);
			JToken main = piece == null ? null : Config((int)param["bag_type"] == 1 ? "dk_equipment_main.json" : "equipment_main.json")[(string)piece["internal_id"]];
			int slot = (int)param["gem_slot_id"];
			if (main == null || slot < 0 || slot >= ((JArray)main["gem_slots"]).Count)
			{
				Refuse(reply, "piece " + param["equipment_item_id"] + " has no socket " + slot);
				return null;
			}
			return piece;
		}
	}
}
