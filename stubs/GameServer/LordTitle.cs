// Stand-in for the game server's wearing of a lord title: the player wears one title at a time (the
// user row's lord_title), and the worn title's benefits count in the player's benefit rows, so a
// change of title takes the old title's benefits off them and puts the new one's on; the reply's
// data holds the user row and the changed benefit rows.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("Player:activateLordTitle")]
		void ActivateLordTitle(JObject param, JObject reply)
		{
			long id = (long)param["lord_title"];
			JObject titles = Config("lord_title_main.json");
			JObject user = User();
			long worn = (long?)user["lord_title"] ?? 0;
			if (titles[id.ToString()] == null || worn == id)
			{
				Refuse(reply, "lord title " + id + " can't be worn");
				return;
			}
			JArray changed = new JArray();
			if (titles[worn.ToString()] != null)
				AddBenefits((JObject)titles[worn.ToString()]["benefits"], -1, changed);
			AddBenefits((JObject)titles[id.ToString()]["benefits"], 1, changed);
			user["lord_title"] = id;
			reply["data"] = new JObject { { "user", new JArray(user.DeepClone()) }, { "benefit", changed } };
		}

		/// <summary>Adds sign times each benefit (property internal id: value) to the player's benefit row of that property.</summary>
		void AddBenefits(JObject benefits, int sign, JArray changed)
		{
			foreach (JProperty benefit in benefits.Properties())
			{
				string property = (string)Config("properties.json")[benefit.Name]["id"];
				JObject row = Rows("benefit").Cast<JObject>().FirstOrDefault(r => (string)r["id"] == property);
				if (row == null)
				{
					row = new JObject { { "id", property }, { "total", 0.0 } };
					Rows("benefit").Add(row);
				}
				row["total"] = (double)row["total"] + sign * (double)benefit.Value;
				changed.Add(row.DeepClone());
			}
		}
	}
}
