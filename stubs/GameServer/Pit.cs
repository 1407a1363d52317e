// Stand-in for the game server's pit (abyss) event calls, for the one player: the event's
// registration window runs from an hour ago to a day from now, and its first round, the one a
// player signs up for, from the window's start for a day; who signed up, the score (the player
// starts with the fossils of an earlier round) and the claimed score rewards are kept in memory.
// Entering puts the player's city into the pit, a kingdom of its own (PitWorld), and leaving
// brings it back home. "Abyss:signUp", "Abyss:collectScoreReward" and "Abyss:leave" are
// our reading: the client names no call for them.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		long _pitSignupTime;
		const long PitWorld = 900;
		long _pitScore = 1500;
		JObject _pitHome;
		readonly JArray _pitSignups = new JArray();
		readonly JArray _pitClaimed = new JArray();

		JObject PitActivity()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			long start = now - now % 3600 - 3600;
			JObject activity = new JObject
			{
				{ "config", new JObject
					{
						{ "reg_start_time", start }, { "reg_end_time", start + 3600 + 86400 }, { "start_time", start }, { "end_time", start + 3 * 86400 },
						{ "round", 3 }, { "duration", 86400 }, { "interval", 0 }, { "status", 1 }
					}
				}
			};
			activity["step_rewards"] = new JObject { { "total_score", _pitScore }, { "claimed", _pitClaimed.DeepClone() } };
			activity["reg_info"] = _pitSignupTime == 0 ? null : new JObject { { "reg_time", _pitSignupTime }, { "round", 1 }, { "start_time", start }, { "end_time", start + 86400 }, { "entered", 0 } };
			return activity;
		}

		[Action("Abyss:getActivityInfo")]
		void PitActivityInfo(JObject param, JObject reply)
		{
			reply["payload"] = PitActivity();
		}

		/// <summary>How many signed up, and which of them are in the player's alliance.</summary>
		[Action("Abyss:getRegInfo")]
		void PitRegInfo(JObject param, JObject reply)
		{
			long allianceId = AllianceOf((long)_player["uid"]);
			JArray members = new JArray(_pitSignups.Where(uid => allianceId != 0 && AllianceOf((long)uid) == allianceId));
			reply["payload"] = new JObject { { "reg_num", _pitSignups.Count }, { "alliance_users", members } };
		}

		/// <summary>Signs the player up once, within the registration window, for the configured gold.</summary>
		[Action("Abyss:signUp")]
		void PitSignUp(JObject param, JObject reply)
		{
			JObject user = User();
			long gold = GameConfigValue("abyss_sign_up_cost");
			if (_pitSignupTime != 0 || ((long?)user["gold"] ?? 0) < gold)
			{
				reply["ok"] = 0;
				reply["msg"] = "cannot sign up";
				return;
			}
			_pitSignupTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			_pitSignups.Add(user["uid"]);
			user["gold"] = ((long?)user["gold"] ?? 0) - gold;
			reply["payload"] = PitActivity();
			reply["data"] = new JObject { { "user", new JArray(user.DeepClone()) } };
		}

		bool InPit
		{
			get { return (bool?)_init["payload"]["in_abyss"] ?? false; }
		}

		/// <summary>
		/// A signed-up player enters: the city moves to the pit's middle, the player's kingdom is the
		/// pit's (user.current_world_id) and the init reply says so (in_abyss).
		/// </summary>
		[Action("Abyss:enter")]
		void PitEnter(JObject param, JObject reply)
		{
			if (_pitSignupTime == 0 || InPit)
			{
				Refuse(reply, "not signed up, or in the pit already");
				return;
			}
			JObject city = Row("city", "uid", (long)_player["uid"]);
			_pitHome = new JObject { { "k", city["k"] }, { "x", city["x"] }, { "y", city["y"] } };
			MoveCity(city, PitWorld, 640, 1280);
			_init["payload"]["in_abyss"] = true;
		}

		void MoveCity(JObject city, long k, long x, long y)
		{
			city["k"] = k;
			city["x"] = x;
			city["y"] = y;
			User()["current_world_id"] = k;
		}

		/// <summary>The player's counters in the pit: free returns home, speed-ups and teleports used, the round's end.</summary>
		[Action("Abyss:getAbyssInfo")]
		void PitAbyssInfo(JObject param, JObject reply)
		{
			reply["payload"] = new JObject
			{
				{ "free_leave", GameConfigValue("abyss_backhome_free_times") }, { "march_speedup", 0 }, { "teleport", 0 },
				{ "end_time", PitActivity()["config"]["end_time"] }
			};
		}

		/// <summary>The pit's live ranking: the players signed up, by score (strings for the player's own rank and score).</summary>
		[Action("Abyss:getRankInfo")]
		void PitRankInfo(JObject param, JObject reply)
		{
			JObject user = User();
			JObject alliance = Row("alliance", "alliance_id", AllianceOf((long)user["uid"]));
			JArray list = new JArray(new JObject
			{
				{ "world_id", user["world_id"] }, { "name", user["name"] }, { "acronym", alliance == null ? "" : alliance["acronym"] },
				{ "score", _pitScore }, { "portrait", user["portrait"] }, { "icon", "" }
			});
			reply["payload"] = new JObject { { "rank", "1" }, { "score", _pitScore.ToString() }, { "list", list } };
		}

		/// <summary>A score reward (config abyss_collect_reward) whose score is reached, once.</summary>
		[Action("Abyss:collectScoreReward")]
		void PitCollectScoreReward(JObject param, JObject reply)
		{
			string id = (string)param["reward_id"];
			string config = Path.Combine(_data, "files", "configs", "abyss_collect_reward.json");
			JToken reward = File.Exists(config) ? JObject.Parse(File.ReadAllText(config))[id ?? ""] : null;
			if (reward == null || (long)reward["num_req"] > _pitScore || _pitClaimed.Any(c => (string)c == id))
			{
				reply["ok"] = 0;
				reply["msg"] = "reward " + id + " cannot be claimed";
				return;
			}
			_pitClaimed.Add(long.Parse(id));
			reply["payload"] = PitActivity();
		}

		/// <summary>Only a player in the pit can leave it; the city goes back where it stood.</summary>
		[Action("Abyss:leave")]
		void PitLeave(JObject param, JObject reply)
		{
			if (!InPit)
			{
				reply["ok"] = 0;
				reply["msg"] = "not in the pit";
				return;
			}
			_init["payload"]["in_abyss"] = false;
			MoveCity(Row("city", "uid", (long)_player["uid"]), (long)_pitHome["k"], (long)_pitHome["x"], (long)_pitHome["y"]);
		}
	}
}
