// Stand-in for the MiniJSON library: Deserialize reads JSON into Dictionary<string, object>,
// List<object>, string, long, double, bool and null, and gives null for text that is not JSON. The
// parsing is handed to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			JToken token;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					token = JToken.ReadFrom(reader);
				}
			}
			catch (JsonReaderException)
			{
				return null;
			}
			return ToObject(token);
		}

		static object ToObject(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> table = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
					{
						table[property.Name] = ToObject(property.Value);
					}
					return table;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
					{
						list.Add(ToObject(item));
					}
					return list;
				case JTokenType.Integer:
					// Numbers beyond a long are read as double.
					object number = ((JValue)token).Value;
					if (number is long)
					{
						return number;
					}
					return token.ToObject<double>();
				case JTokenType.Float:
					return token.ToObject<double>();
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
