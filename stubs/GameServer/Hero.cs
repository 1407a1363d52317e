// Stand-in for the game server's hero and dragon knight calls on the player's data: enhancing a
// piece of equipment, wearing one (the hero), learning a talent, and renaming the dragon or the
// knight. Each changes the player's rows and sends them back in the reply's data.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Blacksmith:enhance")]
		void EnhanceHeroEquipment(JObject param, JObject reply)
		{
			Enhance(param, reply, "hero_inventory", "equipment_property.json");
		}

		[Action("dragonKnight:enhance")]
		void EnhanceKnightEquipment(JObject param, JObject reply)
		{
			Enhance(param, reply, "dragon_knight_inventory", "dk_equipment_property.json");
		}

		[Action("Hero:equip")]
		void EquipHero(JObject param, JObject reply)
		{
			Equip(reply, "hero", "hero_inventory", "equipment_main.json", 0, (long)param["item_id"]);
		}

		[Action("Hero:replaceEquipment")]
		void ReplaceHeroEquipment(JObject param, JObject reply)
		{
			Equip(reply, "hero", "hero_inventory", "equipment_main.json", (long)param["old_item_id"], (long)param["new_item_id"]);
		}

		[Action("Hero:selectSkill")]
		void LearnHeroTalent(JObject param, JObject reply)
		{
			JObject hero = Row("hero", "uid", (long)_player["uid"]);
			LearnTalent(param, reply, hero, "skill_points", "hero", "talent", "player_talent.json");
		}

		[Action("dragonKnight:selectSkill")]
		void LearnKnightTalent(JObject param, JObject reply)
		{
			JObject knight = Row("dragon_knight", "uid", (long)_player["uid"]);
			LearnTalent(param, reply, knight, "talent_point", "dragon_knight", "dragon_knight_talent", "dragon_knight_talent.json");
		}

		[Action("Dragon:rename")]
		void RenameDragon(JObject param, JObject reply)
		{
			Rename(param, reply, "dragon");
		}

		[Action("dragonKnight:rename")]
		void RenameKnight(JObject param, JObject reply)
		{
			Rename(param, reply, "dragon_knight");
		}

		void Rename(JObject param, JObject reply, string table)
		{
			JObject row = Row(table, "uid", (long)_player["uid"]);
			row["name"] = param["name"];
			reply["data"] = new JObject { { table, new JArray(row.DeepClone()) } };
		}

		/// <summary>
		/// The player's piece item_id goes up one enhance level, if the equipment has a property row
		/// for that level; the payload tells success, the data the changed piece.
		/// </summary>
		void Enhance(JObject param, JObject reply, string bag, string properties)
		{
			JObject item = Row(bag, "item_id", (long)param["item_id"]);
			int next = item == null ? 0 : (int)item["enhanced"] + 1;
			bool found = false;
			if (item != null)
			{
				foreach (JProperty row in Config(properties).Properties())
					found |= (long)row.Value["equipment_id"] == (long)item["internal_id"] && (int)row.Value["enhance_level"] == next;
			}
			if (!found)
			{
				Refuse(reply, "item " + param["item_id"] + " can't be enhanced");
				return;
			}
			item["enhanced"] = next;
			reply["payload"] = new JObject { { "success", 1 } };
			reply["data"] = new JObject { { bag, new JArray(item.DeepClone()) } };
		}

		/// <summary>
		/// Wears newId in the slot of its equipment type, taking off oldId (0: none) and whatever
		/// else was in that slot.
		/// </summary>
		void Equip(JObject reply, string ownerTable, string bag, string equipments, long oldId, long newId)
		{
			JObject owner = Row(ownerTable, "uid", (long)_player["uid"]);
			JObject item = Row(bag, "item_id", newId);
			if (owner == null || item == null || (oldId != 0 && Row(bag, "item_id", oldId) == null))
			{
				Refuse(reply, "item " + newId + " can't be worn");
				return;
			}
			string slot = (string)Config(equipments)[(string)item["internal_id"]]["type"];
			JObject slots = (JObject)owner["equipments"];
			JArray changed = new JArray();
			foreach (long off in new[] { oldId, slots[slot] == null ? 0 : (long)slots[slot] })
			{
				JObject worn = off == 0 ? null : Row(bag, "item_id", off);
				if (worn != null && off != newId)
				{
					worn["equipped"] = 0;
					changed.Add(worn.DeepClone());
				}
			}
			slots[slot] = newId;
			item["equipped"] = 1;
			changed.Add(item.DeepClone());
			reply["data"] = new JObject { { ownerTable, new JArray(owner.DeepClone()) }, { bag, changed } };
		}

		/// <summary>
		/// Learns the talent talent_id (the next level of its tree node) for one point of the owner's
		/// pointsField, once the level below it and the talents its node requires are learned. A
		/// hero's talent is learned on its talent page in use.
		/// </summary>
		void LearnTalent(JObject param, JObject reply, JObject owner, string pointsField, string ownerTable, string table, string config)
		{
			long id = (long)param["talent_id"];
			JObject talents = Config(config);
			JToken talent = talents[id.ToString()];
			JObject row = Row(table, "talent_id", id);
			JArray groups = row == null ? null : (JArray)row["skill_group_ids"];
			long group = owner["skill_group_id"] == null ? 0 : (long)owner["skill_group_id"];
			bool learned = row != null && (groups == null || groups.Any(g => (long)g == group));
			string missing = null;
			if (talent != null)
			{
				foreach (JProperty other in talents.Properties())
				{
					if ((long)other.Value["talent_tree_internal_id"] == (long)talent["talent_tree_internal_id"] && (int)other.Value["level"] == (int)talent["level"] - 1)
						missing = missing ?? (OwnsTalent(table, other.Name, group) ? null : other.Name);
				}
				foreach (JProperty need in ((JObject)talent["requirements"]).Properties())
					missing = missing ?? (OwnsTalent(table, need.Name, group) ? null : need.Name);
			}
			if (owner == null || talent == null || learned || missing != null || (long)owner[pointsField] < 1)
			{
				Refuse(reply, "talent " + id + " can't be learned");
				return;
			}
			owner[pointsField] = (long)owner[pointsField] - 1;
			if (row == null)
			{
				row = new JObject { { "talent_id", id }, { "uid", _player["uid"] } };
				if (owner["skill_group_id"] != null)
					row["skill_group_ids"] = new JArray();
				((JArray)_init["data"][table]).Add(row);
			}
			if (owner["skill_group_id"] != null)
				((JArray)row["skill_group_ids"]).Add(group);
			reply["data"] = new JObject { { table, new JArray(row.DeepClone()) }, { ownerTable, new JArray(owner.DeepClone()) } };
		}

		bool OwnsTalent(string table, string id, long group)
		{
			JObject row = Row(table, "talent_id", long.Parse(id));
			return row != null && (row["skill_group_ids"] == null || ((JArray)row["skill_group_ids"]).Any(g => (long)g == group));
		}

		static void Refuse(JObject reply, string msg)
		{
			reply["ok"] = 0;
			reply["msg"] = msg;
		}
	}
}
