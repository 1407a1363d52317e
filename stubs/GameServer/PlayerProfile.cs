// Stand-in for the game server's calls of the player profile: a player's basic info (the user row,
// the player's alliance row and cities), the profile's figures (the player's stats rows by name),
// the player's choice of portrait (Player:setHead) and the player's switches (Player:setSetting,
// setting id to 1 or 0), which change the user row and send it back.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Player:loadUserBasicInfo")]
		void LoadUserBasicInfo(JObject param, JObject reply)
		{
			long uid = (long)param["target_uid"];
			JObject user = uid == (long)_player["uid"] ? User() : Find((JArray)Kingdom["user"], "uid", uid);
			if (user == null)
			{
				Refuse(reply, "no player " + uid);
				return;
			}
			JObject data = new JObject { { "user", new JArray(user.DeepClone()) } };
			JObject alliance = Alliance((long?)user["alliance_id"] ?? 0);
			if (alliance != null)
				data["alliance"] = new JArray(alliance.DeepClone());
			data["city"] = new JArray(Rows("city").Where(city => (long)city["uid"] == uid).Select(city => city.DeepClone()));
			reply["data"] = data;
		}

		/// <summary>The figures of the profile's lines: the count of each stats row of the player, under its name.</summary>
		[Action("player:loadUserProfile")]
		void LoadUserProfile(JObject param, JObject reply)
		{
			JObject figures = new JObject();
			if ((long)param["target_uid"] == (long)_player["uid"])
			{
				foreach (JObject stat in Rows("stats").Cast<JObject>())
					figures[(string)stat["name"]] = stat["count"];
			}
			reply["payload"] = figures;
		}

		[Action("Player:setHead")]
		void SetPortrait(JObject param, JObject reply)
		{
			int portrait = (int?)param["portrait"] ?? -1;
			if (portrait < 0)
			{
				Refuse(reply, "no portrait " + param["portrait"]);
				return;
			}
			JObject user = User();
			user["portrait"] = portrait;
			reply["data"] = new JObject { { "user", new JArray(user.DeepClone()) } };
		}

		[Action("Player:setSetting")]
		void SetSetting(JObject param, JObject reply)
		{
			JObject user = User();
			JObject settings = user["setting"] as JObject ?? new JObject();
			settings.Merge(param["setting"]);
			user["setting"] = settings;
			reply["data"] = new JObject { { "user", new JArray(user.DeepClone()) } };
		}
	}
}
