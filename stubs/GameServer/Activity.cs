// Stand-in for the game server's event rankings: the round and total rankings of an event are those
// data/activities.json keeps for it ("rank_lists"); the alliance event's member points list the
// members of the player's alliance with their points (a member row's "score", 0 while none was kept).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("activity:getRankList")]
		void RankList(JObject param, JObject reply)
		{
			JToken list = Activities["rank_lists"].SelectToken(param["activity_id"] + "." + param["type"]);
			reply["payload"] = list != null ? list.DeepClone() : new JObject();
		}

		[Action("activity:getAllianceMemberScore")]
		void AllianceMemberScores(JObject param, JObject reply)
		{
			JArray scores = new JArray();
			JObject member = Row("alliance_member", "uid", (long)_player["uid"]);
			if (member != null)
			{
				foreach (JObject row in Kingdom["alliance_member"].Where(r => (long)r["alliance_id"] == (long)member["alliance_id"]))
				{
					JObject user = Find((JArray)Kingdom["user"], "uid", (long)row["uid"]) ?? Row("user", "uid", (long)row["uid"]);
					scores.Add(new JObject { { "uid", row["uid"] }, { "name", user?["name"] }, { "score", (long?)row["score"] ?? 0 } });
				}
			}
			reply["payload"] = scores;
		}
	}
}
