// Stand-in for the game server's festival list: each festival of the festival_actives config runs
// for a week from the start of the current day (UTC).
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("activity:getFestivalActivityState")]
		void FestivalState(JObject param, JObject reply)
		{
			long now = Now() / 1000;
			long start = now - now % 86400;
			JArray festivals = new JArray();
			foreach (JProperty row in Config("festival_actives.json").Properties())
				festivals.Add(new JObject { { "activity_id", long.Parse(row.Name) }, { "start_time", start }, { "end_time", start + 7 * 86400 } });
			reply["payload"] = new JObject { { "festivals", festivals } };
		}
	}
}
