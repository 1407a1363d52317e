// Stand-in for the game server's calls of the city's screens, for the one player.
// The wish well: its wishes (gems) start at the free wishes of the player's highest wish well level
// (config wish_well) and are kept in memory; "Wishing:wish" is our reading (the client names no
// call for a wish): it spends one and adds the level's amount of the resource to the city.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		int? _wishGems;

		JObject Config(string name)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(_data, "files", "configs", name + ".json")));
		}

		/// <summary>The wish_well row of the player's highest wish well; null with no well.</summary>
		JToken WishWellLevel()
		{
			JObject buildings = Config("building");
			long uid = (long)_player["uid"];
			int level = ((JArray)_init["data"]["city_map"]).Cast<JObject>()
				.Where(b => (long)b["uid"] == uid && (string)buildings[(string)b["type_id"]]?["type"] == "wish_well")
				.Select(b => (int)b["level"]).DefaultIfEmpty(0).Max();
			return Config("wish_well").Properties().Select(p => p.Value).FirstOrDefault(r => (int)r["level"] == level);
		}

		JObject WishWellState()
		{
			if (_wishGems == null)
			{
				JToken row = WishWellLevel();
				_wishGems = row == null ? 0 : (int)row["free_gem"];
			}
			return new JObject { { "gems", _wishGems } };
		}

		[Action("Wishing:loadData")]
		void WishWellLoad(JObject param, JObject reply)
		{
			reply["payload"] = WishWellState();
		}

		[Action("Wishing:wish")]
		void WishWellWish(JObject param, JObject reply)
		{
			string resource = (string)param["resource"];
			JToken row = WishWellLevel();
			if (row == null || WishWellState().Value<int>("gems") <= 0 || row[resource ?? ""] == null)
			{
				reply["ok"] = 0;
				reply["msg"] = "no wish left";
				return;
			}
			_wishGems--;
			JObject city = Row("city", "uid", (long)_player["uid"]);
			city["resources"][resource] = (long)city["resources"][resource] + (long)row[resource];
			reply["payload"] = WishWellState();
			reply["data"] = new JObject { { "city", new JArray(city.DeepClone()) } };
		}
	}
}
