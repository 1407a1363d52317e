// Stand-in for the game server's calls on a building's place, its going up and its training:
// City:moveObject puts a building on another plot, trading places with the building there, if any;
// City:cancelBuild ends the building's construction job now and City:cancelTrain its training job
// (the job's row, sent back, has ended).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("City:moveObject")]
		void MoveBuilding(JObject param, JObject reply)
		{
			JObject row = Row("city_map", "building_id", (long)param["building_id"]);
			if (row == null)
			{
				Refuse(reply, "no building " + param["building_id"]);
				return;
			}
			JArray changed = new JArray();
			JObject there = ((JArray)_init["data"]["city_map"]).Cast<JObject>().FirstOrDefault(b => (long)b["uid"] == (long)row["uid"] && (long?)b["slot_id"] == (long)param["slot_id"]);
			if (there != null)
			{
				there["slot_id"] = row["slot_id"];
				changed.Add(there.DeepClone());
			}
			row["slot_id"] = (long)param["slot_id"];
			changed.Add(row.DeepClone());
			reply["data"] = new JObject { { "city_map", changed } };
		}

		[Action("City:cancelBuild")]
		void CancelBuild(JObject param, JObject reply)
		{
			EndBuildingJob(param, reply, 30, "is not going up");
		}

		[Action("City:cancelTrain")]
		void CancelTrain(JObject param, JObject reply)
		{
			EndBuildingJob(param, reply, 32, "is not training");
		}

		/// <summary>Ends now the building's running job of that event, sending its row back.</summary>
		void EndBuildingJob(JObject param, JObject reply, int jobEvent, string refusal)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JObject job = ((JArray)_init["data"]["jobs"]).Cast<JObject>().FirstOrDefault(j => (int)j["event"] == jobEvent && (long?)j["data"]?["building_id"] == (long)param["building_id"] && (long)j["end_time"] > now);
			if (job == null)
			{
				Refuse(reply, "building " + param["building_id"] + " " + refusal);
				return;
			}
			job["end_time"] = now;
			reply["data"] = new JObject { { "jobs", new JArray(job.DeepClone()) } };
		}
	}
}
