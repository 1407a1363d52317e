// Stand-in for the game server's hall of valor (AllianceHallvalor:*), for the one player: every
// hall feature is switched on and the alliance celebration resets a week after the server starts.
// A summon (R4 and R5) makes the hero of servant_id the alliance's servant; the celebration
// ranks list the members' celebration points (user_alliance_celebration), this week's and all
// time alike, as the stand-in keeps no past weeks. A member claims a step's chest once, when the
// alliance's and the member's points reach the step's scores; its items go to the bag.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		readonly long _celebrationReset = DateTimeOffset.UtcNow.AddDays(7).ToUnixTimeSeconds();

		[Action("AllianceHallvalor:loadAllianceHallValor")]
		void LoadHallValor(JObject param, JObject reply)
		{
			JObject on = new JObject();
			foreach (string feature in new[] { "sacrifice", "celebration", "achievement", "shop", "leaderboard" })
				on["hallavlor_" + feature] = 1;
			reply["payload"] = new JObject { { "cele_refresh_time", _celebrationReset }, { "switch", on } };
		}

		[Action("AllianceHallvalor:summonServant")]
		void SummonServant(JObject param, JObject reply)
		{
			JObject alliance = PlayerTable("alliance").Cast<JObject>().FirstOrDefault();
			if (alliance == null)
			{
				Refuse(reply, "not in an alliance");
				return;
			}
			alliance["servant_id"] = param["servant_id"];
			reply["data"] = new JObject { { "alliance", new JArray(alliance.DeepClone()) } };
		}

		[Action("AllianceHallvalor:getCelebrationRank")]
		void CelebrationRank(JObject param, JObject reply)
		{
			JArray rank = new JArray();
			foreach (JObject row in PlayerTable("user_alliance_celebration").Cast<JObject>().OrderByDescending(r => (long)r["point"]))
			{
				long uid = (long)row["uid"];
				JObject user = Find(PlayerTable("user"), "uid", uid) ?? Find((JArray)Kingdom["user"], "uid", uid);
				rank.Add(new JObject { { "uid", uid }, { "name", user != null ? user["name"] : "" }, { "score", row["point"] } });
			}
			reply["payload"] = new JObject { { "rank", rank } };
		}

		[Action("AllianceHallvalor:claimAllianceChest")]
		void ClaimCelebrationChest(JObject param, JObject reply)
		{
			string step = (string)param["step_id"];
			JObject alliance = PlayerTable("alliance").Cast<JObject>().FirstOrDefault();
			JObject member = PlayerTable("user_alliance_celebration").Cast<JObject>().FirstOrDefault(r => (long)r["uid"] == (long)param["uid"]);
			JToken main = alliance != null ? Config("alliance_celebration_main.json")[(string)alliance["servant_id"]] : null;
			if (main == null || member == null || ((JArray)member["claimed_chest"]).Any(c => (string)c == step)
				|| (long)alliance["celebration_point"] < (long)main["step_score"][step] || (long)member["point"] < (long)main["individual_step_score"][step])
			{
				Refuse(reply, "chest " + step + " cannot be claimed");
				return;
			}
			((JArray)member["claimed_chest"]).Add(long.Parse(step));
			JObject changed = new JObject { { "user_alliance_celebration", new JArray(member.DeepClone()) } };
			foreach (JProperty item in ((JObject)Config("alliance_celebration_reward.json")[(string)main["step_reward"][step]]["rewards"]).Properties())
				GiveItem(changed, long.Parse(item.Name), (long)item.Value);
			reply["data"] = changed;
		}
	}
}
