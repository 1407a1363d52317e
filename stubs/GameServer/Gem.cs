// Stand-in for the game server's gem refining (Blacksmith:combineGem): the player's gem gem_item_id
// eats the gems listed in items, out of a socket and of its slot type, gaining each one's
// exp_contain and the experience it held; whenever its experience reaches exp_req_to_next it
// becomes the next level's row of the gem table (the same gem one level up). The reply's data holds
// the changed gem, its remove part the eaten ones.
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
	}
}
