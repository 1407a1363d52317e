// Stand-in for JsonFx's JsonWriter (the copy bundled as Pathfinding.Serialization.JsonFx): writes an
// object's public fields and properties as JSON, enums by name as JsonFx does. The writing is handed
// to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonWriter
	{
		public static string Serialize(object data)
		{
			return JsonConvert.SerializeObject(data, new StringEnumConverter());
		}
	}
}
