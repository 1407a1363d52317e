// Stand-in for the game server's alliance calls: the kingdom's alliances (data/kingdom.json: their
// rows, their leaders' user rows and their members) are listed, searched and shown; the player
// creates, joins, applies to an alliance and invites others, and the changed rows of the player's
// tables come back in the reply's data. "Alliance:createAlliance" and "Alliance:invitePlayer" are
// our reading: the client names no call for them.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		const int TitleLeader = 6;
		const int CreateGoldCost = 200;

		JObject _kingdom;

		/// <summary>The other players' rows the server knows: alliance, user, alliance_member, and the invitations sent.</summary>
		JObject Kingdom
		{
			get
			{
				if (_kingdom == null)
				{
					_kingdom = JObject.Parse(File.ReadAllText(Path.Combine(_data, "kingdom.json")));
					foreach (string table in new[] { "alliance", "user", "alliance_member", "alliance_invite_apply", "rally" })
					{
						if (_kingdom[table] == null)
							_kingdom[table] = new JArray();
					}
					// The player's own alliance, its members and their players are the kingdom's too.
					foreach (JObject row in PlayerTable("alliance").Cast<JObject>())
						((JArray)_kingdom["alliance"]).Add(row.DeepClone());
					foreach (JObject row in PlayerTable("alliance_member").Cast<JObject>())
						((JArray)_kingdom["alliance_member"]).Add(row.DeepClone());
					foreach (JObject row in PlayerTable("user").Cast<JObject>().Where(u => (long)u["uid"] != (long)_player["uid"]))
						((JArray)_kingdom["user"]).Add(row.DeepClone());
				}
				return _kingdom;
			}
		}

		/// <summary>The player's table of the init reply, made empty when it has no rows yet.</summary>
		JArray PlayerTable(string table)
		{
			JObject tables = (JObject)_init["data"];
			if (tables[table] == null)
				tables[table] = new JArray();
			return (JArray)tables[table];
		}

		JObject User()
		{
			return Row("user", "uid", (long)_player["uid"]);
		}

		static JObject Find(JArray rows, string key, long id)
		{
			return rows.Cast<JObject>().FirstOrDefault(r => (long)r[key] == id);
		}

		JObject Alliance(long id)
		{
			return Find((JArray)Kingdom["alliance"], "alliance_id", id);
		}

		static void Refuse(JObject reply, string msg, long errno = 0)
		{
			reply["ok"] = 0;
			reply["msg"] = msg;
			if (errno != 0)
				reply["payload"] = new JObject { { "errno", errno } };
		}

		/// <summary>An alliance as the search lists show it: its row with its leader's name.</summary>
		JObject SearchItem(JObject alliance)
		{
			JObject item = (JObject)alliance.DeepClone();
			JObject leader = Find((JArray)Kingdom["user"], "uid", (long)alliance["creator_id"]);
			item["creator_name"] = leader != null ? leader["name"] : "";
			return item;
		}

		bool HasRoom(JObject alliance)
		{
			return (int)alliance["member_count"] < (int)alliance["member_max"];
		}

		/// <summary>Alliances with room, all on one page.</summary>
		[Action("Alliance:recommendAllianceList")]
		void RecommendAlliances(JObject param, JObject reply)
		{
			JArray list = new JArray(((JArray)Kingdom["alliance"]).Cast<JObject>().Where(HasRoom).Select(SearchItem));
			reply["payload"] = new JObject { { "list", list }, { "paging", false }, { "offset", list.Count }, { "lang_type", param["lang_type"] ?? 1 } };
		}

		/// <summary>The first public alliance with room; an empty answer when there is none.</summary>
		[Action("Alliance:recommendOneAlliance")]
		void RecommendOneAlliance(JObject param, JObject reply)
		{
			JObject alliance = ((JArray)Kingdom["alliance"]).Cast<JObject>().FirstOrDefault(a => HasRoom(a) && (int)a["is_private"] == 0);
			reply["payload"] = alliance != null ? SearchItem(alliance) : new JObject();
		}

		/// <summary>Alliances whose name or tag holds the text searched for; one page.</summary>
		[Action("Alliance:searchAllianceByUser")]
		void SearchAlliances(JObject param, JObject reply)
		{
			string text = ((string)param["context"] ?? "").Trim();
			bool firstPage = param["page"] == null || (int)param["page"] == 1;
			reply["payload"] = new JArray(((JArray)Kingdom["alliance"]).Cast<JObject>()
				.Where(a => firstPage && text.Length > 0 && (((string)a["name"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || ((string)a["acronym"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
				.Select(SearchItem));
		}

		/// <summary>An alliance's row, its members and their user rows.</summary>
		[Action("Alliance:getAllianceDetailInfo")]
		void AllianceDetail(JObject param, JObject reply)
		{
			long id = (long)param["alliance_id"];
			JObject alliance = Alliance(id);
			if (alliance == null)
			{
				Refuse(reply, "no alliance " + id);
				return;
			}
			JArray members = new JArray(((JArray)Kingdom["alliance_member"]).Cast<JObject>().Where(m => (long)m["alliance_id"] == id).Select(m => m.DeepClone()));
			JArray users = new JArray(((JArray)Kingdom["user"]).Cast<JObject>().Where(u => members.Any(m => (long)m["uid"] == (long)u["uid"])).Select(u => u.DeepClone()));
			reply["data"] = new JObject { { "alliance", new JArray(alliance.DeepClone()) }, { "alliance_member", members }, { "user", users } };
		}

		[Action("Alliance:checkAllianceNameAvailable")]
		void CheckAllianceName(JObject param, JObject reply)
		{
			if (NameTaken((string)param["name"]))
				Refuse(reply, "name taken", 1004021);
		}

		bool NameTaken(string name)
		{
			return ((JArray)Kingdom["alliance"]).Cast<JObject>().Any(a => string.Equals((string)a["name"], (name ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A new alliance led by the player: a free name, a tag of 3 to 4 letters, and 200 gold below
		/// city level 6.
		/// </summary>
		[Action("Alliance:createAlliance")]
		void CreateAlliance(JObject param, JObject reply)
		{
			JObject user = User();
			string name = ((string)param["name"] ?? "").Trim();
			string acronym = ((string)param["acronym"] ?? "").Trim();
			JObject city = Row("city", "uid", (long)user["uid"]);
			int cost = city != null && (int)city["level"] >= 6 ? 0 : CreateGoldCost;
			if ((long?)user["alliance_id"] > 0)
				Refuse(reply, "already in an alliance");
			else if (name.Length < 3 || acronym.Length < 3 || acronym.Length > 4)
				Refuse(reply, "bad name or tag");
			else if (NameTaken(name))
				Refuse(reply, "name taken", 1004021);
			else if (((long?)user["gold"] ?? 0) < cost)
				Refuse(reply, "not enough gold");
			if ((int)reply["ok"] == 0)
				return;
			long id = ((JArray)Kingdom["alliance"]).Cast<JObject>().Select(a => (long)a["alliance_id"]).DefaultIfEmpty(0).Max() + 1;
			JObject alliance = new JObject
			{
				{ "alliance_id", id }, { "name", name }, { "acronym", acronym }, { "symbol_code", param["symbol_code"] ?? 0 },
				{ "creator_id", user["uid"] }, { "member_count", 0 }, { "member_max", 50 }, { "level", 1 }, { "power", 0 },
				{ "world_id", user["world_id"] }, { "language", param["language"] ?? user["language"] }, { "is_private", 0 },
				{ "public_message", "" }, { "power_limit", 0 }, { "level_limit", 1 }, { "gift_points", 0 }
			};
			((JArray)Kingdom["alliance"]).Add(alliance);
			if (cost > 0)
				user["gold"] = (long)user["gold"] - cost;
			reply["data"] = Enter(alliance, TitleLeader);
		}

		/// <summary>The player joins a public alliance, or a private one that invited them.</summary>
		[Action("Alliance:joinAlliance")]
		void JoinAlliance(JObject param, JObject reply)
		{
			JObject user = User();
			JObject alliance = Alliance((long)param["alliance_id"]);
			if ((long?)user["alliance_id"] > 0)
				Refuse(reply, "already in an alliance");
			else if (alliance == null || !HasRoom(alliance))
				Refuse(reply, "alliance unknown or full");
			else if ((int)alliance["is_private"] != 0 && !Invited(alliance))
				Refuse(reply, "the alliance takes applications");
			else
				reply["data"] = Enter(alliance, 1);
		}

		bool Invited(JObject alliance)
		{
			JObject row = Find(PlayerTable("alliance_invite_apply"), "alliance_id", (long)alliance["alliance_id"]);
			return row != null && (int)row["status"] == 1;
		}

		/// <summary>
		/// Makes the player a member of the alliance with the title; the changed rows: the player's
		/// user row, the alliance and its members with their user rows.
		/// </summary>
		JObject Enter(JObject alliance, int title)
		{
			JObject user = User();
			long id = (long)alliance["alliance_id"];
			user["alliance_id"] = id;
			alliance["member_count"] = (int)alliance["member_count"] + 1;
			JArray members = (JArray)Kingdom["alliance_member"];
			members.Add(new JObject { { "uid", user["uid"] }, { "alliance_id", id }, { "title", title }, { "status", 0 } });
			PlayerTable("alliance").Add(alliance.DeepClone());
			JArray own = PlayerTable("alliance_member");
			JArray rows = new JArray();
			foreach (JObject member in members.Cast<JObject>().Where(m => (long)m["alliance_id"] == id))
			{
				own.Add(member.DeepClone());
				rows.Add(member.DeepClone());
			}
			PlayerTable("alliance_invite_apply").Clear();
			JArray users = new JArray(user.DeepClone());
			foreach (JObject other in ((JArray)Kingdom["user"]).Cast<JObject>().Where(u => rows.Any(m => (long)m["uid"] == (long)u["uid"])))
				users.Add(other.DeepClone());
			return new JObject { { "user", users }, { "alliance", new JArray(alliance.DeepClone()) }, { "alliance_member", rows } };
		}

		/// <summary>An application to a private alliance: a row of alliance_invite_apply with status 0.</summary>
		[Action("Alliance:applyAlliance")]
		void ApplyAlliance(JObject param, JObject reply)
		{
			JObject user = User();
			JObject alliance = Alliance((long)param["alliance_id"]);
			if ((long?)user["alliance_id"] > 0 || alliance == null)
			{
				Refuse(reply, "cannot apply");
				return;
			}
			JArray applies = PlayerTable("alliance_invite_apply");
			JObject row = Find(applies, "alliance_id", (long)alliance["alliance_id"]);
			if (row == null)
			{
				row = new JObject { { "uid", user["uid"] }, { "alliance_id", alliance["alliance_id"] }, { "status", 0 } };
				applies.Add(row);
			}
			row["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			reply["data"] = new JObject { { "alliance_invite_apply", new JArray(row.DeepClone()) }, { "alliance", new JArray(alliance.DeepClone()) } };
		}

		[Action("Alliance:revokeApplication")]
		void RevokeApplication(JObject param, JObject reply)
		{
			JObject row = Find(PlayerTable("alliance_invite_apply"), "alliance_id", (long)param["alliance_id"]);
			if (row == null)
				Refuse(reply, "no application");
			else
				row.Remove();
		}

		/// <summary>The player's alliance invites another player, who is in none.</summary>
		[Action("Alliance:invitePlayer")]
		void InvitePlayer(JObject param, JObject reply)
		{
			long allianceId = (long?)User()["alliance_id"] ?? 0;
			long uid = (long)param["uid"];
			JObject other = Find((JArray)Kingdom["user"], "uid", uid);
			if (allianceId <= 0 || other == null || ((long?)other["alliance_id"] ?? 0) > 0)
			{
				Refuse(reply, "cannot invite " + uid);
				return;
			}
			((JArray)Kingdom["alliance_invite_apply"]).Add(new JObject { { "uid", uid }, { "alliance_id", allianceId }, { "status", 1 }, { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } });
		}

		long AllianceOf(long uid)
		{
			JObject user = uid == (long)_player["uid"] ? User() : Find((JArray)Kingdom["user"], "uid", uid);
			return user != null ? (long?)user["alliance_id"] ?? 0 : 0;
		}

		/// <summary>
		/// The rallies by or against a member of the player's alliance, with the troops on each side
		/// (the rally's marches; the defending alliance's members); their rows and their players'
		/// rows come in the data.
		/// </summary>
		[Action("Alliance:loadAllianceWar")]
		void LoadAllianceWar(JObject param, JObject reply)
		{
			long allianceId = AllianceOf((long)_player["uid"]);
			JArray wars = new JArray();
			JArray rows = new JArray();
			JArray users = new JArray();
			foreach (JObject rally in ((JArray)Kingdom["rally"]).Concat(PlayerTable("rally")).Cast<JObject>())
			{
				JObject row = (JObject)rally.DeepClone();
				row["owner_alliance_id"] = AllianceOf((long?)rally["owner_uid"] ?? 0);
				row["target_alliance_id"] = AllianceOf((long?)rally["target_uid"] ?? 0);
				if (allianceId == 0 || ((long)row["owner_alliance_id"] != allianceId && (long)row["target_alliance_id"] != allianceId))
					continue;
				long defenders = ((JArray)Kingdom["alliance_member"]).Count(m => (long)m["alliance_id"] == (long)row["target_alliance_id"]);
				wars.Add(new JObject { { "rally_id", rally["rally_id"] }, { "rally_count", Math.Max(1, ((JArray)rally["marches"] ?? new JArray()).Count) }, { "defense_count", Math.Max(1, defenders) } });
				rows.Add(row);
				foreach (JObject user in ((JArray)Kingdom["user"]).Cast<JObject>().Where(u => (long)u["uid"] == (long)row["owner_uid"] || (long)u["uid"] == (long?)row["target_uid"]))
					users.Add(user.DeepClone());
			}
			// A march on a member by no player the server knows is a fallen knight's.
			JArray knights = new JArray();
			foreach (JObject march in PlayerTable("march").Cast<JObject>())
			{
				long owner = (long?)march["owner_uid"] ?? 0;
				if (allianceId != 0 && AllianceOf((long?)march["target_uid"] ?? 0) == allianceId && owner != (long)_player["uid"] && Find((JArray)Kingdom["user"], "uid", owner) == null)
					knights.Add(new JObject { { "march_id", march["march_id"] }, { "defense_count", ((JArray)Kingdom["alliance_member"]).Count(m => (long)m["alliance_id"] == allianceId) } });
			}
			reply["payload"] = new JObject { { "rally", wars }, { "knight", knights } };
			reply["data"] = new JObject { { "rally", rows }, { "user", users } };
		}
	}
}
