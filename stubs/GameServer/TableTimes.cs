// Part of the game-server stand-in (see Program.cs): the rows of data/tables/ are written as of one
// moment, RecordedAt; when it starts, the server moves the times in them on by the time passed since,
// so that what was running then (a build, a march, a month card) is running now.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	partial class Server
	{
		/// <summary>The server time (seconds) the rows of data/tables/ were written at.</summary>
		const long RecordedAt = 1700000000;

		/// <summary>
		/// Moves on every time of the tables: the whole numbers above 0 under a column named "...time",
		/// "..._date" or "last_login" (a column may hold one time or a table of them).
		/// </summary>
		static void MoveTimes(JToken token)
		{
			MoveTimes(token, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - RecordedAt, false);
		}

		static void MoveTimes(JToken token, long by, bool isTime)
		{
			JProperty column = token as JProperty;
			if (column != null)
			{
				string name = column.Name;
				MoveTimes(column.Value, by, isTime || name.EndsWith("time") || name.EndsWith("_date") || name == "last_login");
			}
			else if (token.Type == JTokenType.Integer)
			{
				if (isTime && (long)token > 0)
					((JValue)token).Value = (long)token + by;
			}
			else
			{
				foreach (JToken child in token.Children())
					MoveTimes(child, by, isTime);
			}
		}
	}
}
