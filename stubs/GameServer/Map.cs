// Stand-in for the game server's world map: the tiles of a kingdom's blocks (bare ground, but for
// the tiles data/map.json names and the cities of the player's data, each with its owner's
// alliance as data/kingdom.json gives it), with the cities and marches
// that lie there (a tile where a march gathers names the march and its owner; where one encamps, it
// is a camp of the march and its owner), and the troop room
// of an alliance building (its row's max_troops).
// "Map:loadBlock" and "Map:getAllianceBuildingCapacity" are our reading: the client names no call
// for them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		const int BlockSize = 20;
		const int KingdomWidth = 1280;
		const int KingdomHeight = 2560;

		JObject _map;

		/// <summary>data/map.json: the tiles that are not bare ground, and the pace of a march.</summary>
		JObject MapData
		{
			get
			{
				if (_map == null)
					_map = JObject.Parse(File.ReadAllText(Path.Combine(_data, "map.json")));
				return _map;
			}
		}

		/// <summary>
		/// The block whose top left tile is (k, x, y) and the eight blocks around it: every tile in
		/// payload.tiles, the cities standing there and the marches that start or end there in data.
		/// </summary>
		[Action("Map:loadBlock")]
		void LoadBlock(JObject param, JObject reply)
		{
			MarkGathering();
			long k = (long)param["k"];
			long left = System.Math.Max(0, (long)param["x"] - BlockSize), top = System.Math.Max(0, (long)param["y"] - BlockSize);
			long right = System.Math.Min(KingdomWidth, (long)param["x"] + 2 * BlockSize), bottom = System.Math.Min(KingdomHeight, (long)param["y"] + 2 * BlockSize);
			System.Func<JToken, string, bool> inside = (row, prefix) => (long)row[prefix + "k"] == k
				&& (long)row[prefix + "x"] >= left && (long)row[prefix + "x"] < right && (long)row[prefix + "y"] >= top && (long)row[prefix + "y"] < bottom;

			Dictionary<string, JObject> tiles = new Dictionary<string, JObject>();
			for (long y = top; y < bottom; y++)
			{
				for (long x = left; x < right; x++)
					tiles[x + "," + y] = new JObject { { "k", k }, { "x", x }, { "y", y }, { "type", "Terrain" } };
			}
			foreach (JObject tile in MapData["tiles"].Where(t => inside(t, string.Empty)))
				tiles[tile["x"] + "," + tile["y"]] = (JObject)tile.DeepClone();
			JArray cities = new JArray(Rows("city").Where(c => inside(c, string.Empty)).Select(c => c.DeepClone()));
			foreach (JObject city in cities)
			{
				JObject owner = Find((JArray)Kingdom["user"], "uid", (long)city["uid"]) ?? Row("user", "uid", (long)city["uid"]);
				tiles[city["x"] + "," + city["y"]] = new JObject { { "k", k }, { "x", city["x"] }, { "y", city["y"] }, { "type", "City" }, { "uid", city["uid"] }, { "alliance_id", owner?["alliance_id"] ?? 0 } };
			}
			JArray marches = new JArray(Rows("march").Where(m => inside(m, "start_") || inside(m, "end_")).Select(m => m.DeepClone()));
			foreach (JToken march in marches.Where(m => ((string)m["state"] == "gathering" || (string)m["state"] == "encamping") && inside(m, "end_")))
			{
				JObject tile = tiles[march["end_x"] + "," + march["end_y"]];
				if ((string)march["state"] == "encamping")
					tile["type"] = "Camp";
				tile["march_id"] = march["march_id"];
				tile["uid"] = march["owner_uid"];
			}

			reply["payload"] = new JObject { { "tiles", new JArray(tiles.Values) } };
			reply["data"] = new JObject { { "city", cities }, { "march", marches } };
		}

		/// <summary>
		/// payload.capacity: how many troops the alliance building at (k, x, y) holds at most; refused
		/// where no alliance building stands.
		/// </summary>
		[Action("Map:getAllianceBuildingCapacity")]
		void AllianceBuildingCapacity(JObject param, JObject reply)
		{
			foreach (string table in new[] { "alliance_fortress", "alliance_warehouse", "alliance_super_mine", "alliance_portal", "alliance_hospital", "alliance_temple", "alliance_valhalla" })
			{
				JToken building = Rows(table).FirstOrDefault(b => (long)b["k"] == (long)param["k"] && (long)b["x"] == (long)param["x"] && (long)b["y"] == (long)param["y"]);
				if (building != null)
				{
					reply["payload"] = new JObject { { "capacity", building["max_troops"] ?? 0 } };
					return;
				}
			}
			reply["ok"] = 0;
			reply["msg"] = "no alliance building at " + param["k"] + ":" + param["x"] + ":" + param["y"];
		}

		/// <summary>
		/// A teleport used on a tile (kingdom_id, map_x, map_y) moves the player's city there; in
		/// another kingdom the player is a foreigner (user.current_world_id).
		/// </summary>
		void TeleportCity(JObject param, JObject changed)
		{
			JObject city = Row("city", "uid", (long)_player["uid"]);
			MoveCity(city, (long?)param["kingdom_id"] ?? (long)city["k"], (long)param["map_x"], (long)param["map_y"]);
			changed["city"] = new JArray(city.DeepClone());
			changed["user"] = new JArray(User().DeepClone());
		}

		/// <summary>
		/// The monsters of data/map.json in the kingdom of the player's city, nearest first: payload
		/// is a list of {resource_type 9, resource_level (config world_encounter), k, x, y}.
		/// </summary>
		[Action("map:findNearbyMonster")]
		void FindNearbyMonster(JObject param, JObject reply)
		{
			JObject city = Row("city", "uid", (long)_player["uid"]);
			System.Func<JToken, long> distance = t => System.Math.Abs((long)t["x"] - (long)city["x"]) + System.Math.Abs((long)t["y"] - (long)city["y"]);
			reply["payload"] = new JArray(MapData["tiles"]
				.Where(t => (string)t["type"] == "Encounter" && (long)t["k"] == (long)city["k"])
				.OrderBy(distance)
				.Select(t => new JObject
				{
					{ "resource_type", 9 }, { "resource_level", Config("world_encounter.json")[(string)t["resource_id"]]["level"] },
					{ "k", t["k"] }, { "x", t["x"] }, { "y", t["y"] }
				}));
		}
	}
}
