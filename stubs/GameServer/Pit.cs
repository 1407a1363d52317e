// Stand-in for the game server's pit (abyss) event calls, for the one player: the event's
// registration window runs from an hour ago to a day from now, its rounds after that; who signed
// up, the score and the claimed score rewards are kept in memory. "Abyss:signUp",
// "Abyss:collectScoreReward" and "Abyss:leave" are our reading: the client names no call for them.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		long _pitSignupTime;
		long _pitScore;
		readonly JArray _pitSignups = new JArray();
		readonly JArray _pitClaimed = new JArray();

		JObject PitActivity()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			long regStart = now - now % 3600 - 3600;
			long start = regStart + 3600 + 86400;
			JObject activity = new JObject
			{
				{ "config", new JObject
					{
						{ "reg_start_time", regStart }, { "reg_end_time", start }, { "start_time", start }, { "end_time", start + 3 * 3600 },
						{ "round", 3 }, { "duration", 3600 }, { "interval", 0 }, { "status", 1 }
					}
				}
			};
			activity["step_rewards"] = new JObject { { "total_score", _pitScore }, { "claimed", _pitClaimed.DeepClone() } };
			activity["reg_info"] = _pitSignupTime == 0 ? null : new JObject { { "reg_time", _pitSignupTime }, { "round", 1 }, { "start_time", start }, { "end_time", start + 3600 }, { "entered", 0 } };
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
			string config = Path.Combine(_data, "files", "configs", "game_config.json");
			JToken cost = File.Exists(config) ? JObject.Parse(File.ReadAllText(config)).Properties().Select(p => p.Value).FirstOrDefault(v => (string)v["id"] == "abyss_sign_up_cost") : null;
			long gold = cost == null ? 0 : (long)cost["value"];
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

		/// <summary>Only a player in the pit can leave it.</summary>
		[Action("Abyss:leave")]
		void PitLeave(JObject param, JObject reply)
		{
			if (!((bool?)_init["payload"]["in_abyss"] ?? false))
			{
				reply["ok"] = 0;
				reply["msg"] = "not in the pit";
				return;
			}
			_init["payload"]["in_abyss"] = false;
		}
	}
}
