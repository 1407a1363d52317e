// Stand-in for the game server's forge calls on the player's data. Forging (Blacksmith:combineEquip,
// the knight's dragonKnight:forgeEquipment) spends the scroll item_id, its materials and the steel of
// the piece's enhance level 0 row and puts the new piece in the bag; combining (Blacksmith:combine,
// dragonKnight:combineScroll) turns combine_req_value fragments item_id into a scroll, quantity
// times; selling (Item:sellItem) sells quantity of the scroll or fragment whose table row is id for
// its sell_wood. The reply's data holds the changed rows.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Blacksmith:combineEquip")]
		void ForgeHeroEquipment(JObject param, JObject reply)
		{
			ForgeEquipment(param, reply, "", "hero_inventory");
		}

		[Action("dragonKnight:forgeEquipment")]
		void ForgeKnightEquipment(JObject param, JObject reply)
		{
			ForgeEquipment(param, reply, "dk_", "dragon_knight_inventory");
		}

		[Action("Blacksmith:combine")]
		void CombineHeroScroll(JObject param, JObject reply)
		{
			CombineScroll(param, reply, "");
		}

		[Action("dragonKnight:combineScroll")]
		void CombineKnightScroll(JObject param, JObject reply)
		{
			CombineScroll(param, reply, "dk_");
		}

		[Action("Item:sellItem")]
		void SellScrollItem(JObject param, JObject reply)
		{
			long count = (long)param["quantity"];
			JToken row = null;
			// The id names a row of one of the scroll and fragment tables (their ids don't overlap).
			foreach (string table in new[] { "equipment_scroll.json", "equipment_scroll_chip.json", "dk_equipment_scroll.json", "dk_equipment_scroll_chip.json" })
				row = row ?? Config(table)[(string)param["id"]];
			JObject held = row == null ? null : Row("consumables", "item_id", (long)row["item_id"]);
			if (held == null || count < 1 || (long)held["quantity"] < count)
			{
				Refuse(reply, "item " + param["id"] + " can't be sold");
				return;
			}
			held["quantity"] = (long)held["quantity"] - count;
			JObject city = Row("city", "uid", (long)_player["uid"]);
			city["resources"]["wood"] = (long)city["resources"]["wood"] + (long)row["sell_wood"] * count;
			reply["data"] = new JObject { { "consumables", new JArray(held.DeepClone()) }, { "city", new JArray(city.DeepClone()) } };
		}

		void ForgeEquipment(JObject param, JObject reply, string prefix, string bag)
		{
			JToken scroll = ConfigRow(prefix + "equipment_scroll.json", "item_id", (long)param["item_id"]);
			JToken property = scroll == null ? null : ConfigRow(prefix + "equipment_property.json", "equipment_id", (long)scroll["equipment_id"], "enhance_level", 0);
			JObject city = Row("city", "uid", (long)_player["uid"]);
			long steel = property == null ? 0 : (long)property["steel_value"];
			JObject costs = new JObject { { (string)param["item_id"], 1 } };
			if (scroll != null)
				costs.Merge(scroll["materials"]);
			if (property == null || (long)city["steel"] < steel || !Spend(costs, reply))
			{
				Refuse(reply, "scroll " + param["item_id"] + " can't be forged");
				return;
			}
			city["steel"] = (long)city["steel"] - steel;
			long itemId = 0;
			foreach (string table in new[] { "hero_inventory", "dragon_knight_inventory" })
			{
				foreach (JObject owned in Table(table))
					itemId = System.Math.Max(itemId, (long)owned["item_id"]);
			}
			JObject piece = new JObject
			{
				{ "item_id", itemId + 1 }, { "uid", _player["uid"] }, { "internal_id", (long)scroll["equipment_id"] },
				{ "enhanced", 0 }, { "equipped", 0 }, { "freeze_end_time", 0 }, { "gems", new JObject() }
			};
			Table(bag).Add(piece);
			reply["payload"] = new JObject { { "item_id", itemId + 1 }, { "item_property_id", (long)scroll["equipment_id"] } };
			reply["data"][bag] = new JArray(piece.DeepClone());
			reply["data"]["city"] = new JArray(city.DeepClone());
		}

		void CombineScroll(JObject param, JObject reply, string prefix)
		{
			long count = (long)param["quantity"];
			JProperty chip = ConfigEntry(prefix + "equipment_scroll_chip.json", "item_id", (long)param["item_id"]);
			JToken combine = chip == null ? null : ConfigRow(prefix + "equipment_scroll_chip_combine.json", "scroll_chip_id", long.Parse(chip.Name));
			JToken scroll = combine == null ? null : Config(prefix + "equipment_scroll.json")[(string)combine["scroll_id"]];
			if (scroll == null || count < 1 || !Spend(new JObject { { (string)param["item_id"], (long)chip.Value["combine_req_value"] * count } }, reply))
			{
				Refuse(reply, "fragment " + param["item_id"] + " can't be combined");
				return;
			}
			JObject made = Row("consumables", "item_id", (long)scroll["item_id"]);
			if (made == null)
			{
				made = new JObject { { "item_id", (long)scroll["item_id"] }, { "quantity", 0 } };
				Table("consumables").Add(made);
			}
			made["quantity"] = (long)made["quantity"] + count;
			((JArray)reply["data"]["consumables"]).Add(made.DeepClone());
			reply["payload"] = new JObject { { "item_property_id", long.Parse((string)combine["scroll_id"]) } };
		}

		/// <summary>
		/// Takes the held items (item id: amount) when all are held, putting the changed rows in the
		/// reply's data; false, taking nothing, when one is short.
		/// </summary>
		bool Spend(JObject costs, JObject reply)
		{
			foreach (JProperty cost in costs.Properties())
			{
				JObject held = Row("consumables", "item_id", long.Parse(cost.Name));
				if (held == null || (long)held["quantity"] < (long)cost.Value)
					return false;
			}
			JArray changed = new JArray();
			foreach (JProperty cost in costs.Properties())
			{
				JObject held = Row("consumables", "item_id", long.Parse(cost.Name));
				held["quantity"] = (long)held["quantity"] - (long)cost.Value;
				changed.Add(held.DeepClone());
			}
			reply["data"] = new JObject { { "consumables", changed } };
			return true;
		}

		/// <summary>The first row of a config file whose fields hold the values (name, value pairs).</summary>
		JToken ConfigRow(string name, params object[] fields)
		{
			JProperty entry = ConfigEntry(name, fields);
			return entry == null ? null : entry.Value;
		}

		JProperty ConfigEntry(string name, params object[] fields)
		{
			foreach (JProperty entry in Config(name).Properties())
			{
				bool match = true;
				for (int i = 0; i < fields.Length; i += 2)
					match &= (string)entry.Value[(string)fields[i]] == fields[i + 1].ToString();
				if (match)
					return entry;
			}
			return null;
		}
	}
}
