// Stand-in for the game server's event rankings: the "member" ranking of an event lists the members
// of the player's alliance by their points (a member row's "score", 0 while none was kept); the
// round and total rankings of an event are those data/activities.json keeps for it ("rank_lists").
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("activity:getRankList")]
		void RankList(JObject param, JObject reply)
		{
			JObject scores = new JObject();
			JObject member = Row("alliance_member", "uid", (long)_player["uid"]);
			if ((string)param["type"] == "member" && member != null)
			{
				foreach (JObject row in Kingdom["alliance_member"])
				{
					if ((long)row["alliance_id"] == (long)member["alliance_id"])
						scores[(string)row["uid"]] = (long?)row["score"] ?? 0;
				}
			}
			else if (Activities["rank_lists"].SelectToken(param["activity_id"] + "." + param["type"]) != null)
				scores = (JObject)Activities["rank_lists"].SelectToken(param["activity_id"] + "." + param["type"]).DeepClone();
			reply["payload"] = scores;
		}
	}
}
