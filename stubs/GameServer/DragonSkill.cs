// Stand-in for the game server's dragon calls: setting a skill in one of the slots the dragon's level
// opens, setting an emblem in an emblem slot or taking it out, enhancing an emblem with emblem
// essence, smelting emblems into essence, and the rewards of a dragon level. Each changes the
// player's rows and sends them back in the reply's data. "Dragon:setSkill" is our reading: the
// client names no call for it.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		/// <summary>
		/// Sets skill_id (a level of a skill group the dragon is old enough for; 0 empties the slot)
		/// in the one-based slot_id; the dragon's row keeps the group, taken out of any other slot.
		/// </summary>
		[Action("Dragon:setSkill")]
		void SetDragonSkill(JObject param, JObject reply)
		{
			JObject dragon = Row("dragon", "uid", (long)_player["uid"]);
			int slot = (int)param["slot_id"] - 1;
			long skillId = (long)param["skill_id"];
			JToken level = Config("dragon.json").Properties().Select(p => p.Value).FirstOrDefault(l => (int)l["level"] == (int)dragon["level"]);
			JToken skill = skillId == 0 ? null : Config("dragon_skill_main.json")[skillId.ToString()];
			if (level == null || slot < 0 || slot >= (int)level["skill_slot"] || (skillId != 0 && (skill == null || (int)skill["req_dragon_level"] > (int)dragon["level"])))
			{
				Refuse(reply, "skill " + skillId + " can't be set in slot " + param["slot_id"]);
				return;
			}
			long group = skill == null ? 0 : (long)skill["group_id"];
			JArray skills = (JArray)dragon["skills"] ?? new JArray();
			while (skills.Count <= slot)
				skills.Add(0);
			for (int i = 0; i < skills.Count; i++)
			{
				if (group != 0 && (long)skills[i] == group)
					skills[i] = 0;
			}
			skills[slot] = group;
			dragon["skills"] = skills;
			reply["data"] = new JObject { { "dragon", new JArray(dragon.DeepClone()) } };
		}

		/// <summary>
		/// Sets the emblem item_id (0 takes the slot's emblem out) in the one-based slot_id, if the
		/// slot takes its type and the player holds one that no other slot wears.
		/// </summary>
		[Action("dragon:emblemEmbed")]
		void EmbedDragonEmblem(JObject param, JObject reply)
		{
			JObject dragon = Row("dragon", "uid", (long)_player["uid"]);
			int slot = (int)param["slot_id"] - 1;
			long itemId = (long)param["item_id"];
			JToken slotInfo = Config("dragon_emblem_slot.json").Properties().Select(p => p.Value).FirstOrDefault(s => (int)s["slot_index"] == slot);
			JToken emblem = Config("dragon_emblem.json").Properties().Select(p => p.Value).FirstOrDefault(e => (long)e["item_id"] == itemId);
			JArray emblems = (JArray)dragon["emblems"];
			if (slotInfo == null || (itemId != 0 && (emblem == null || (long)emblem["type"] != (long)slotInfo["emblem_type"] || FreeEmblems(emblems, itemId) < 1)))
			{
				Refuse(reply, "emblem " + itemId + " can't be set in slot " + param["slot_id"]);
				return;
			}
			while (emblems.Count <= slot)
				emblems.Add(0);
			emblems[slot] = itemId;
			reply["data"] = new JObject { { "dragon", new JArray(dragon.DeepClone()) } };
		}

		/// <summary>
		/// Smelts the emblems of itemHash (item id to count), none of them worn, into the emblem
		/// essence they contain.
		/// </summary>
		[Action("dragon:emblemMelting")]
		void SmeltDragonEmblems(JObject param, JObject reply)
		{
			JObject user = User();
			JArray emblems = (JArray)Row("dragon", "uid", (long)_player["uid"])["emblems"];
			JObject configs = Config("dragon_emblem.json");
			JObject picks = (JObject)param["itemHash"];
			JArray changed = new JArray();
			long essence = 0;
			foreach (JProperty pick in picks.Properties())
			{
				long itemId = long.Parse(pick.Name);
				JToken emblem = configs.Properties().Select(p => p.Value).FirstOrDefault(e => (long)e["item_id"] == itemId);
				if (emblem == null || (long)pick.Value < 1 || FreeEmblems(emblems, itemId) < (long)pick.Value)
				{
					Refuse(reply, "emblem " + itemId + " can't be smelted");
					return;
				}
				essence += (long)emblem["essence_contain"] * (long)pick.Value;
			}
			foreach (JProperty pick in picks.Properties())
				changed.Add(AddItem(long.Parse(pick.Name), -(long)pick.Value).DeepClone());
			user["emblem_essence"] = ((long?)user["emblem_essence"] ?? 0) + essence;
			reply["data"] = new JObject { { "user", new JArray(user.DeepClone()) }, { "consumables", changed } };
		}

		/// <summary>
		/// Turns one emblem item_id (the one worn in the one-based slot_id, or a free one for slot 0)
		/// into its next level for the essence that level asks.
		/// </summary>
		[Action("dragon:emblemStrengthen")]
		void EnhanceDragonEmblem(JObject param, JObject reply)
		{
			JObject user = User();
			JObject dragon = Row("dragon", "uid", (long)_player["uid"]);
			JArray emblems = (JArray)dragon["emblems"];
			long itemId = (long)param["item_id"];
			int slot = (int)param["slot_id"] - 1;
			JObject configs = Config("dragon_emblem.json");
			JToken emblem = configs.Properties().Select(p => p.Value).FirstOrDefault(e => (long)e["item_id"] == itemId);
			JToken next = emblem == null ? null : configs[(string)emblem["next_level_id"]];
			long essence = (long?)user["emblem_essence"] ?? 0;
			bool worn = slot >= 0 && slot < emblems.Count && (long)emblems[slot] == itemId;
			if (next == null || essence < (long)emblem["essence_req_to_next"] || (slot >= 0 ? !worn : FreeEmblems(emblems, itemId) < 1))
			{
				Refuse(reply, "emblem " + itemId + " can't be enhanced");
				return;
			}
			long nextId = (long)next["item_id"];
			JObject held = AddItem(itemId, -1);
			JObject gained = AddItem(nextId, 1);
			if (worn)
				emblems[slot] = nextId;
			user["emblem_essence"] = essence - (long)emblem["essence_req_to_next"];
			reply["data"] = new JObject { { "user", new JArray(user.DeepClone()) }, { "dragon", new JArray(dragon.DeepClone()) }, { "consumables", new JArray(held.DeepClone(), gained.DeepClone()) } };
		}

		/// <summary>
		/// Gives the rewards of the dragon level reached (level), once: the dragon's row keeps the
		/// last level rewarded.
		/// </summary>
		[Action("Dragon:claimLevelUpReward")]
		void ClaimDragonLevelReward(JObject param, JObject reply)
		{
			JObject dragon = Row("dragon", "uid", (long)_player["uid"]);
			int level = (int)param["level"];
			JToken info = Config("dragon.json").Properties().Select(p => p.Value).FirstOrDefault(l => (int)l["level"] == level);
			if (info == null || level > (int)dragon["level"] || level <= ((int?)dragon["rewarded_level"] ?? 1))
			{
				Refuse(reply, "no reward for dragon level " + level);
				return;
			}
			JArray changed = new JArray();
			foreach (JProperty reward in ((JObject)info["rewards"]).Properties())
				changed.Add(AddItem(long.Parse(reward.Name), (long)reward.Value).DeepClone());
			dragon["rewarded_level"] = level;
			reply["data"] = new JObject { { "consumables", changed } };
		}

		/// <summary>How many of the emblem item the player holds that no emblem slot wears.</summary>
		long FreeEmblems(JArray worn, long itemId)
		{
			JObject held = Row("consumables", "item_id", itemId);
			return (held == null ? 0 : (long)held["quantity"]) - worn.Count(w => (long)w == itemId);
		}
	}
}
