// Stand-in for the game server's calls on the city's walls: City:outfire puts out the walls' fire
// (its job, sent back, has ended); City:addCityDefenseValue, once the period since the last one has
// passed (game_config increase_city_defense_period), adds increase_city_defense_value to the city's
// defense, up to the walls' limit (the player's prop_city_defense_base_value).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("City:outfire")]
		void PutOutFire(JObject param, JObject reply)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JObject job = Rows("jobs").Cast<JObject>().FirstOrDefault(j => (int)j["event"] == 61 && (long)j["uid"] == (long)_player["uid"] && (long)j["end_time"] > now);
			if (job == null)
			{
				Refuse(reply, "the walls are not burning");
				return;
			}
			job["end_time"] = now;
			reply["data"] = new JObject { { "jobs", new JArray(job.DeepClone()) } };
		}

		[Action("City:addCityDefenseValue")]
		void AddCityDefense(JObject param, JObject reply)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JObject city = Row("city", "city_id", (long)param["city_id"]);
			if (city == null || now - (long)city["last_city_defense_time"] < GameConfigValue("increase_city_defense_period"))
			{
				Refuse(reply, "the city's defense can't be raised now");
				return;
			}
			JToken limit = Rows("benefit").FirstOrDefault(r => (string)r["id"] == "prop_city_defense_base_value");
			city["defense_value"] = Math.Min((long)city["defense_value"] + GameConfigValue("increase_city_defense_value"), limit != null ? (long)limit["total"] : 0);
			city["last_city_defense_time"] = now;
			reply["data"] = new JObject { { "city", new JArray(city.DeepClone()) } };
		}
	}
}
