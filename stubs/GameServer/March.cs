// Stand-in for the game server's march start: a march the player sends from the march dialog
// ("PVP:startMarch", our reading: the client names no call for it) leaves the player's city with
// the troops picked, which the city's row gives up, and heads for the target at the pace that
// data/map.json gives; the reply's data holds the new march row and the city row. The marches are
// kept in the player's "march" table, which the init reply and the block loads carry; a scout
// ("PVP:startScout", MarchSystem's) goes the same way without troops. A recalled
// march ("PVP:recallMarch", as the client's MarchSystem names it) is home at once: its troops go
// back to the city, and the reply marks its row removed (data.remove.march, as DBManager reads it);
// so does a reinforcement on its way to the player that the player sends back
// ("PVP:sendIncomingReinforceBack").
// The map loads the player's marches again on each block ("PVP:loadUserMarch", MarchSystem's); a
// gather march whose arrival time has passed is gathering on its tile by then, an encamp march
// encamping there.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		/// <summary>The march row's type for each kind of the march dialog (the client's MarchAllocDlg.MarchType).</summary>
		static readonly Dictionary<string, string> MarchTypes = new Dictionary<string, string>
		{
			{ "cityAttack", "city_attack" }, { "encampAttack", "encamp_attack" }, { "digAttack", "gather_attack" },
			{ "gatherAttack", "gather_attack" }, { "monsterAttack", "monster_attack" }, { "miniWonderAttack", "monster_attack" },
			{ "wonderAttack", "wonder_attack" }, { "wonderOccupy", "wonder_attack" }, { "worldBossAttack", "world_boss_attack" },
			{ "fortressAttack", "fortress_attack" }, { "templeAttack", "temple_attack" }, { "gather", "gather" },
			{ "dig", "dig" }, { "encamp", "encamp" }, { "reinforce", "reinforce" }, { "startRally", "rally" },
			{ "startRabRally", "gve_rally" }, { "wonderReinforce", "wonder_reinforce" }, { "wonderAddTroop", "wonder_reinforce" },
			{ "wonderTowerAddTroop", "wonder_reinforce" }, { "fortressReinforce", "fortress_reinforce" },
			{ "allianceFortressAddTroop", "fortress_reinforce" }, { "allianceStrongholdReinforce", "fortress_reinforce" },
			{ "templeReinforce", "temple_reinforce" }, { "allianceTempleAddTroop", "temple_reinforce" },
			{ "allianceCityBuild", "alliance_city_build" }, { "allianceStrongholdBuild", "alliance_city_build" },
			{ "allianceHospitalAddTroop", "alliance_city_build" }, { "alliancePortalAddTroop", "alliance_city_build" },
			{ "allianceWareHouseAddTroop", "alliance_city_build" }, { "allianceSuperMineAddTroop", "alliance_city_build" },
			{ "allianceValhallaAddTroop", "alliance_city_build" }
		};

		/// <summary>The last march id given: a march id is never given again, not even after its march is gone.</summary>
		long _lastMarchId;

		/// <summary>
		/// Refused (ok 0) for a march kind it does not know, troops the city does not hold, or no free
		/// march slot (the city's march_slot; scouts take none).
		/// </summary>
		[Action("PVP:startMarch")]
		void StartMarch(JObject param, JObject reply)
		{
			long uid = (long)_player["uid"];
			JObject city = Row("city", "uid", uid);
			JObject held = city["city_troop"] as JObject ?? new JObject();
			JObject troops = param["troops"] as JObject ?? new JObject();
			string type;
			string problem = null;
			if (!MarchTypes.TryGetValue((string)param["march_type"] ?? string.Empty, out type))
				problem = "unknown march type " + param["march_type"];
			else if (troops.Count == 0 || troops.Properties().Any(t => (long)t.Value <= 0 || held[t.Name] == null || (long)held[t.Name] < (long)t.Value))
				problem = "the city does not hold these troops";
			else if (Rows("march").Count(m => (long)m["owner_uid"] == uid && (string)m["type"] != "scout") >= ((long?)city["march_slot"] ?? 0))
				problem = "no free march slot";
			if (problem != null)
			{
				reply["ok"] = 0;
				reply["msg"] = problem;
				return;
			}
			foreach (JProperty troop in troops.Properties())
				held[troop.Name] = (long)held[troop.Name] - (long)troop.Value;
			city["city_troop"] = held;

			JObject march = NewMarch(type, "marching", city, param);
			march["troops"] = troops;
			march["with_hero"] = param["with_hero"] ?? 0;
			JObject dragon = Rows("dragon").OfType<JObject>().FirstOrDefault(d => (long)d["uid"] == uid);
			if ((int?)param["with_dragon"] == 1 && dragon != null)
				march["dragon"] = new JObject { { "uid", uid }, { "level", dragon["level"] }, { "tendency", dragon["tendency"] } };
			reply["data"] = new JObject { { "march", new JArray(march.DeepClone()) }, { "city", new JArray(city.DeepClone()) } };
		}

		/// <summary>A scout (no troops, no march slot) from the player's city to (k, x, y).</summary>
		[Action("PVP:startScout")]
		void StartScout(JObject param, JObject reply)
		{
			JObject march = NewMarch("scout", "scouting", Row("city", "uid", (long)_player["uid"]), param);
			reply["data"] = new JObject { { "march", new JArray(march.DeepClone()) } };
		}

		/// <summary>
		/// A new march of the player from the city to (k, x, y) of param, leaving now at the pace of
		/// data/map.json; it is added to the player's marches.
		/// </summary>
		JObject NewMarch(string type, string state, JObject city, JObject param)
		{
			long uid = (long)_player["uid"];
			long k = (long)param["k"], x = (long)param["x"], y = (long)param["y"];
			double dx = x - (long)city["x"], dy = y - (long)city["y"];
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JObject user = Row("user", "uid", uid);
			JObject march = new JObject
			{
				{ "march_id", _lastMarchId = Math.Max(_lastMarchId, Rows("march").Select(m => (long)m["march_id"]).DefaultIfEmpty(0).Max()) + 1 },
				{ "type", type }, { "state", state },
				{ "owner_uid", uid }, { "owner_alliance_id", (long?)user?["alliance_id"] ?? 0 },
				{ "target_uid", param["target_uid"] ?? 0 }, { "target_city_id", param["target_city_id"] ?? 0 },
				{ "rally_id", param["rally_id"] ?? 0 }, { "is_ac_march", (int?)param["is_ac_march"] == 1 },
				{ "world_id", k },
				{ "start_k", city["k"] }, { "start_x", city["x"] }, { "start_y", city["y"] },
				{ "end_k", k }, { "end_x", x }, { "end_y", y },
				{ "target_k", k }, { "target_x", x }, { "target_y", y },
				{ "start_time", now },
				{ "end_time", now + (long)Math.Ceiling(Math.Sqrt(dx * dx + dy * dy) * (double)MapData["march_seconds_per_tile"]) }
			};
			Rows("march").Add(march);
			return march;
		}

		/// <summary>The marches the player sends or that come at the player, in data.march.</summary>
		[Action("PVP:loadUserMarch")]
		void LoadUserMarch(JObject param, JObject reply)
		{
			MarkGathering();
			long uid = (long)_player["uid"];
			reply["data"] = new JObject { { "march", new JArray(Rows("march").Where(m => (long)m["owner_uid"] == uid || (long?)m["target_uid"] == uid).Select(m => m.DeepClone())) } };
		}

		/// <summary>The gather and encamp marches that have reached their tiles are gathering or encamping there.</summary>
		void MarkGathering()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			foreach (JToken march in Rows("march").Where(m => ((string)m["type"] == "gather" || (string)m["type"] == "encamp") && (string)m["state"] == "marching" && (long)m["end_time"] <= now))
				march["state"] = (string)march["type"] == "gather" ? "gathering" : "encamping";
		}

		[Action("PVP:recallMarch")]
		void RecallMarch(JObject param, JObject reply)
		{
			long uid = (long)_player["uid"];
			JToken march = Rows("march").FirstOrDefault(m => (long)m["march_id"] == (long)param["march_id"] && (long)m["owner_uid"] == uid);
			if (march == null)
			{
				reply["ok"] = 0;
				reply["msg"] = "no march " + param["march_id"] + " of the player";
				return;
			}
			JObject city = Row("city", "uid", uid);
			JObject held = city["city_troop"] as JObject ?? new JObject();
			foreach (JProperty troop in (march["troops"] as JObject ?? new JObject()).Properties())
				held[troop.Name] = ((long?)held[troop.Name] ?? 0) + (long)troop.Value;
			city["city_troop"] = held;
			march.Remove();
			reply["data"] = new JObject
			{
				{ "city", new JArray(city.DeepClone()) },
				{ "remove", new JObject { { "march", new JArray(march["march_id"]) } } }
			};
		}

		/// <summary>A reinforcement on its way to the player's city turns back to its owner, out of the player's data.</summary>
		[Action("PVP:sendIncomingReinforceBack")]
		void SendIncomingReinforceBack(JObject param, JObject reply)
		{
			JToken march = Rows("march").FirstOrDefault(m => (long)m["march_id"] == (long)param["march_id"] && (string)m["type"] == "reinforce" && (long)m["target_uid"] == (long)_player["uid"]);
			if (march == null)
			{
				Refuse(reply, "no reinforcement " + param["march_id"] + " to the player");
				return;
			}
			march.Remove();
			reply["data"] = new JObject { { "remove", new JObject { { "march", new JArray(march["march_id"]) } } } };
		}

		/// <summary>The rows of a table of the player's data; a table the data has none of starts empty.</summary>
		JArray Rows(string table)
		{
			JArray rows = _init["data"][table] as JArray;
			if (rows == null)
				_init["data"][table] = rows = new JArray();
			return rows;
		}
	}
}
