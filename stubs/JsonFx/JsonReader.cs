// Stand-in for JsonFx's JsonReader (the copy bundled as Pathfinding.Serialization.JsonFx): reads JSON
// into a typed object through its public fields and properties, each member replaced (not merged)
// as JsonFx does. The parsing is handed to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonReader
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None
		};

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, Settings);
		}
	}
}
