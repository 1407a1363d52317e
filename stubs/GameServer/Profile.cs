// Stand-in for the game server's profile calls: the player's name, motto and city name, which
// change the player's user and city rows and send them back, and the look-up of a player by name
// (the mail composer addresses players by name).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		/// <summary>A new name for the player; refused when empty or another player has it.</summary>
		[Action("Player:changeName")]
		void ChangeName(JObject param, JObject reply)
		{
			string name = ((string)param["name"] ?? string.Empty).Trim();
			long uid = (long)_player["uid"];
			if (name.Length == 0 || ((JArray)_init["data"]["user"]).Any(row => (long)row["uid"] != uid && (string)row["name"] == name))
			{
				reply["ok"] = 0;
				reply["msg"] = "name " + name + " can't be taken";
				return;
			}
			ChangeRow(reply, "user", "uid", uid, "name", name);
		}

		[Action("Player:changeSignature")]
		void ChangeSignature(JObject param, JObject reply)
		{
			ChangeRow(reply, "user", "uid", (long)_player["uid"], "signature", (string)param["signature"] ?? string.Empty);
		}

		[Action("City:changeName")]
		void ChangeCityName(JObject param, JObject reply)
		{
			string name = ((string)param["city_name"] ?? string.Empty).Trim();
			JObject user = Row("user", "uid", (long)_player["uid"]);
			if (name.Length == 0)
			{
				reply["ok"] = 0;
				reply["msg"] = "a city needs a name";
				return;
			}
			ChangeRow(reply, "city", "city_id", (long)user["city_id"], "name", name);
		}

		/// <summary>The player of that name: uid, name and portrait.</summary>
		[Action("Player:getUserInfoByUsername")]
		void UserInfoByName(JObject param, JObject reply)
		{
			JToken user = ((JArray)_init["data"]["user"]).FirstOrDefault(row => (string)row["name"] == (string)param["username"]);
			if (user == null)
			{
				reply["ok"] = 0;
				reply["msg"] = "no player " + param["username"];
				return;
			}
			reply["payload"] = new JObject { { "uid", user["uid"] }, { "name", user["name"] }, { "portrait", user["portrait"] ?? 0 } };
		}

		/// <summary>Sets a column of the player's row of a table and sends the row back as the reply's data.</summary>
		void ChangeRow(JObject reply, string table, string key, long id, string column, string value)
		{
			JObject row = Row(table, key, id);
			row[column] = value;
			reply["data"] = new JObject { { table, new JArray(row.DeepClone()) } };
		}
	}
}
