// Stand-in for the game server's kingdom titles: "wonder:loadTitleInfo" sends the titles of the
// kingdom in the config file's form (config wonder_title), as the profile's nominate button stores
// them before it shows them.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		[Action("wonder:loadTitleInfo")]
		void LoadTitleInfo(JObject param, JObject reply)
		{
			reply["payload"] = Config("wonder_title.json");
		}
	}
}
