// Stand-in for the game server's alliance board and announcement: a message left on an alliance's
// board (Mail:sendAllianceMail) goes as a mail to each of its members, and the player's alliance
// takes a new announcement (Alliance:updateAnnouncement), whose row comes back in the reply's data.
// The alliance war's ranking (AC:getScoreRank) lists the alliances of its group
// (data/activities.json), by score, then power. The alliance war's rewards to share (data/api/AC.getAllianceReward.json) are kept in memory, and
// the leader gives one to a member (AC:assignAllianceReward). The other alliance's members to track
// (data/api/AC.loadTrack.json) show where they are once the player starts tracking them
// (AC:startTrack), until the war's fight ends. While it runs, the player's city enters the other
// alliance's kingdom (AC:enter).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		JObject _allianceReward;

		JObject AllianceReward
		{
			get { return _allianceReward ?? (_allianceReward = KeptAnswer("AC.getAllianceReward.json")); }
		}

		[Action("AC:getAllianceReward")]
		void GetAllianceReward(JObject param, JObject reply)
		{
			reply["payload"] = AllianceReward["payload"].DeepClone();
		}

		[Action("AC:getScoreRank")]
		void GetScoreRank(JObject param, JObject reply)
		{
			JObject war = (JObject)Activities["alliance_war"];
			long own = (long?)User()["alliance_id"] ?? 0;
			JArray rank = new JArray();
			foreach (JObject entry in ((JArray)war["group"]).Cast<JObject>())
			{
				JObject alliance = Alliance((long)entry["alliance_id"]);
				JObject leader = alliance == null ? null : Find((JArray)Kingdom["user"], "uid", (long)alliance["creator_id"]) ?? (own == (long)entry["alliance_id"] ? User() : null);
				JObject row = (JObject)entry.DeepClone();
				if (alliance != null)
				{
					foreach (string key in new[] { "language", "member_count", "member_max", "power" })
						row[key] = alliance[key];
				}
				row["alliance_creator"] = leader != null ? leader["name"] : "";
				rank.Add(row);
			}
			JObject ownEntry = ((JArray)war["group"]).Cast<JObject>().FirstOrDefault(e => (long)e["alliance_id"] == own);
			reply["payload"] = new JObject
			{
				{ "start_time", war["fight_start_time"] }, { "score", ownEntry != null ? ownEntry["score"] : 0 },
				{ "rank", new JArray(rank.Cast<JObject>().OrderByDescending(r => (long)r["score"]).ThenByDescending(r => (long?)r["power"] ?? 0)) }
			};
		}

		JObject _track;

		[Action("AC:loadTrack")]
		void LoadTrack(JObject param, JObject reply)
		{
			reply["payload"] = (_track ?? KeptAnswer("AC.loadTrack.json")["payload"]).DeepClone();
		}

		[Action("AC:startTrack")]
		void StartTrack(JObject param, JObject reply)
		{
			LoadTrack(param, reply);
			_track = (JObject)reply["payload"];
			_track["track_end_time"] = Activities["alliance_war"]["fight_end_time"];
			_track["start_track_uid"] = User()["uid"];
			_track["start_track_name"] = User()["name"];
		}

		/// <summary>
		/// While the fight runs, the player's city enters the opposing alliance's kingdom (its group
		/// entry's world_id) at x, y, and the player's kingdom is that one (user.current_world_id).
		/// </summary>
		[Action("AC:enter")]
		void EnterAllianceWar(JObject param, JObject reply)
		{
			JObject war = (JObject)Activities["alliance_war"];
			JObject opponent = ((JArray)war["group"]).Cast<JObject>().FirstOrDefault(e => (long)e["alliance_id"] == (long)param["opp_alliance_id"]);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if (opponent == null || now < (long)war["fight_start_time"] || now >= (long)war["fight_end_time"])
			{
				Refuse(reply, "no fight with alliance " + param["opp_alliance_id"]);
				return;
			}
			MoveCity(Row("city", "uid", (long)_player["uid"]), (long)opponent["world_id"], (long)param["x"], (long)param["y"]);
		}

		/// <summary>The reward "rank:item_id:index" of idx goes to to_uid, if no one has it yet.</summary>
		[Action("AC:assignAllianceReward")]
		void AssignAllianceReward(JObject param, JObject reply)
		{
			string[] idx = ((string)param["idx"]).Split(':');
			JObject reward = ((JArray)AllianceReward["payload"]["reward_list"]).Cast<JObject>()
				.FirstOrDefault(r => (string)r["item_id"] == idx[1] && (string)r["index"] == idx[2] && (long)r["uid"] == 0);
			if (reward == null)
			{
				Refuse(reply, "the reward is given already");
				return;
			}
			reward["uid"] = param["to_uid"];
		}

		[Action("Mail:sendAllianceMail")]
		void SendAllianceMail(JObject param, JObject reply)
		{
			long id = (long)param["alliance_id"];
			JArray members = new JArray(((JArray)Kingdom["alliance_member"]).Cast<JObject>().Where(m => (long)m["alliance_id"] == id).Select(m => m["uid"]));
			reply["payload"] = SendMail(new JObject { { "to_uids", members }, { "text", param["text"] } });
		}

		[Action("Alliance:updateAnnouncement")]
		void UpdateAnnouncement(JObject param, JObject reply)
		{
			long id = (long?)User()["alliance_id"] ?? 0;
			JObject alliance = Find(PlayerTable("alliance"), "alliance_id", id);
			if (alliance == null)
			{
				Refuse(reply, "not in an alliance");
				return;
			}
			alliance["public_message"] = param["content"];
			Alliance(id)["public_message"] = param["content"];
			reply["data"] = new JObject { { "alliance", new JArray(alliance.DeepClone()) } };
		}
	}
}
