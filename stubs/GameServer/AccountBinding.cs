// Stand-in for the game server's record of the sign-in accounts bound to the player: the client
// reports a binding the sign-in service made (player:bindAccount, one account a service) and an
// unbinding (player:unbindAccount), and reads them back as numbered slots (player:syncAccounts for
// the player, call:account for a banned player who switches). Kept in memory, empty at start.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		readonly List<JObject> _boundAccounts = new List<JObject>();

		[Action("player:bindAccount")]
		void BindAccount(JObject param, JObject reply)
		{
			string type = (string)param["account_type"];
			_boundAccounts.RemoveAll(a => (string)a["type"] == type);
			_boundAccounts.Add(new JObject { { "name", param["account_name"] }, { "type", type }, { "mtime", Now() / 1000 } });
		}

		[Action("player:unbindAccount")]
		void UnbindAccount(JObject param, JObject reply)
		{
			_boundAccounts.RemoveAll(a => (string)a["name"] == (string)param["account_name"]);
		}

		[Action("call:account")]
		void ListAccountsOfBanned(JObject param, JObject reply)
		{
			ListBoundAccounts(param, reply);
		}

		[Action("player:syncAccounts")]
		void ListBoundAccounts(JObject param, JObject reply)
		{
			JObject payload = new JObject();
			for (int i = 0; i < _boundAccounts.Count; i++)
			{
				payload["account_name_" + (i + 1)] = _boundAccounts[i]["name"];
				payload["account_type_" + (i + 1)] = _boundAccounts[i]["type"];
				payload["account_mtime_" + (i + 1)] = _boundAccounts[i]["mtime"];
			}
			reply["payload"] = payload;
		}
	}
}
