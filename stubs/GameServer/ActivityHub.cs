// Stand-in for the game server's event states that the activity hub loads: the time-limit,
// personal and alliance round events, the fallen knight, the throne invasion, the dragon knight
// arena and the alliance war, as data/activities.json holds them (written as of RecordedAt, their
// times moved on to the present as the tables' are). Starting the fallen knight's siege
// ("activity:startKnightActivity", our reading) starts its waves now.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		JObject _activities;

		JObject Activities
		{
			get
			{
				if (_activities == null)
				{
					_activities = JObject.Parse(File.ReadAllText(Path.Combine(_data, "activities.json")));
					MoveTimes(_activities);
				}
				return _activities;
			}
		}

		[Action("activity:getIntegralActivityState")]
		void IntegralActivityState(JObject param, JObject reply)
		{
			reply["payload"] = Activities["integral"].DeepClone();
		}

		[Action("activity:getPersonalActivityState")]
		void PersonalActivityState(JObject param, JObject reply)
		{
			reply["payload"] = Activities["personal"].DeepClone();
		}

		[Action("activity:getAllianceActivityState")]
		void AllianceActivityState(JObject param, JObject reply)
		{
			reply["payload"] = Activities["alliance"].DeepClone();
		}

		[Action("activity:getKnightActivityState")]
		void KnightActivityState(JObject param, JObject reply)
		{
			reply["payload"] = Activities["knight"].DeepClone();
		}

		[Action("activity:startKnightActivity")]
		void StartKnightActivity(JObject param, JObject reply)
		{
			Activities["knight"]["activity_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		[Action("activity:getKingdomWarActivityState")]
		void KingdomWarActivityState(JObject param, JObject reply)
		{
			reply["payload"] = Activities["kingdom_war"].DeepClone();
		}

		[Action("activity:getDKArenaActivityState")]
		void DKArenaActivityState(JObject param, JObject reply)
		{
			reply["payload"] = Activities["dk_arena"].DeepClone();
		}

		[Action("AC:getActivityInfo")]
		void AllianceWarInfo(JObject param, JObject reply)
		{
			reply["payload"] = Activities["alliance_war"].DeepClone();
		}
	}
}
