// Stand-in for the game server's alliance board and announcement: a message left on an alliance's
// board (Mail:sendAllianceMail) goes as a mail to each of its members, and the player's alliance
// takes a new announcement (Alliance:updateAnnouncement), whose row comes back in the reply's data.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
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
