// Stand-in for the HSMiniJSON library (a MiniJSON copy bundled with a support SDK): Serialize writes
// dictionaries, lists, strings, numbers, booleans and null as JSON, characters outside ASCII escaped
// as \uXXXX as MiniJSON does. The writing is handed to Newtonsoft.Json.
using Newtonsoft.Json;

namespace HSMiniJSON
{
	public static class Json
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
		};

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, Settings);
		}
	}
}
