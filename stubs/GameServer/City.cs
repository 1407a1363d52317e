// Stand-in for the game server's building call on the player's city: City:build puts up a new
// building on a plot or has one go up a level (at once: the stand-in runs no construction job), and
// sends the building's row back in the reply's data.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("City:build")]
		void Build(JObject param, JObject reply)
		{
			JObject buildings = Config("building.json");
			JArray map = (JArray)_init["data"]["city_map"];
			JObject row;
			if (param["building_id"] != null)
			{
				row = Row("city_map", "building_id", (long)param["building_id"]);
				JToken current = row == null ? null : buildings[(string)row["type_id"]];
				JProperty next = current == null ? null : buildings.Properties().FirstOrDefault(b => (string)b.Value["type"] == (string)current["type"] && (int)b.Value["level"] == (int)current["level"] + 1);
				if (next == null)
				{
					Refuse(reply, "building " + param["building_id"] + " can't go up");
					return;
				}
				row["type_id"] = long.Parse(next.Name);
				row["level"] = (int)next.Value["level"];
			}
			else
			{
				if (buildings[(string)param["type_id"]] == null || map.Any(b => (long?)b["slot_id"] == (long)param["slot_id"]))
				{
					Refuse(reply, "nothing can be built there");
					return;
				}
				row = new JObject
				{
					{ "building_id", map.Max(b => (long)b["building_id"]) + 1 }, { "uid", _player["uid"] }, { "city_id", map[0]["city_id"] },
					{ "type_id", param["type_id"] }, { "level", 1 }, { "slot_id", param["slot_id"] }
				};
				map.Add(row);
			}
			reply["data"] = new JObject { { "city_map", new JArray(row.DeepClone()) } };
		}
	}
}
