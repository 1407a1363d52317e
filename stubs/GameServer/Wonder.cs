// Stand-in for the game server's royal gifts: the king of the player's kingdom (its wonder row's
// king_uid) sends royal packages (config wonder_package) to players, each package up to its
// max_number, and gives players a kingdom title (config wonder_title); the log of sent gifts, by
// send time, is kept in memory. "wonder:nominateTitle" is our reading: the client names no call
// for giving a title.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		readonly JObject _kingGiftLog = new JObject();

		[Action("wonder:loadKingGiftLog")]
		void KingGiftLog(JObject param, JObject reply)
		{
			reply["payload"] = _kingGiftLog.DeepClone();
		}

		[Action("wonder:sendKingGiftPackage")]
		void SendKingGift(JObject param, JObject reply)
		{
			JObject user = User();
			long packageId = (long)param["package_id"];
			long target = (long)param["target_uid"];
			string config = Path.Combine(_data, "files", "configs", "wonder_package.json");
			JToken package = File.Exists(config) ? JObject.Parse(File.ReadAllText(config))[packageId.ToString()] : null;
			bool king = IsKing(user);
			long sent = _kingGiftLog.Properties().Count(p => (long)p.Value["package_id"] == packageId);
			JObject receiver = Find((JArray)Kingdom["user"], "uid", target);
			if (!king || package == null || receiver == null || sent >= (long)package["max_number"])
			{
				reply["ok"] = 0;
				reply["msg"] = "cannot send package " + packageId;
				return;
			}
			long time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			while (_kingGiftLog[time.ToString()] != null)
				time++;
			_kingGiftLog[time.ToString()] = new JObject { { "sender_name", user["name"] }, { "receiver_name", receiver["name"] }, { "package_id", packageId } };
		}

		bool IsKing(JObject user)
		{
			return PlayerTable("wonder").Cast<JObject>().Any(w => (long?)w["king_uid"] == (long)user["uid"]);
		}

		[Action("wonder:nominateTitle")]
		void NominateTitle(JObject param, JObject reply)
		{
			string config = Path.Combine(_data, "files", "configs", "wonder_title.json");
			JToken title = File.Exists(config) ? JObject.Parse(File.ReadAllText(config)).Properties().Select(p => p.Value).FirstOrDefault(t => (string)t["id"] == (string)param["title_id"]) : null;
			JObject target = Find((JArray)Kingdom["user"], "uid", (long)param["target_uid"]);
			if (!IsKing(User()) || title == null || target == null)
			{
				reply["ok"] = 0;
				reply["msg"] = "cannot give the title";
				return;
			}
			target["title"] = (long)title["id"];
			reply["data"] = new JObject { { "user", new JArray(target.DeepClone()) } };
		}
	}
}
