// Part of the game-server stand-in (see Program.cs): a march speed-up item used on a march
// (Item:useConsumableItem with the march's march_id and job_id, as the march speed-up popup sends
// it) takes its value, in percent, off the time the march still needs: the march row and its job
// end that much sooner, and both go back in the reply's data.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		void SpeedUpMarch(JToken item, JObject param, JObject changed)
		{
			JToken march = Rows("march").FirstOrDefault(m => (long)m["march_id"] == ((long?)param["march_id"] ?? 0));
			if (march == null)
				return;
			long left = Math.Max(0, (long)march["end_time"] - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			long cut = (long)(left * (double)item["value"] / 100);
			march["end_time"] = (long)march["end_time"] - cut;
			changed["march"] = new JArray(march.DeepClone());
			JToken job = Rows("jobs").FirstOrDefault(j => (long)j["job_id"] == ((long?)param["job_id"] ?? 0));
			if (job != null)
			{
				job["end_time"] = (long)job["end_time"] - cut;
				changed["jobs"] = new JArray(job.DeepClone());
			}
		}
	}
}
