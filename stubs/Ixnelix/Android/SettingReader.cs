// Stand-in for the publisher SDK's Android settings reader (a Java class, reached through the
// engine's AndroidJavaObject bridge): it reads the app's packaged settings files, here
// StreamingAssets/<name>.json.
using System.IO;
using UnityEngine;

namespace com.ixnelix.game.settings
{
	public class SettingReader
	{
		public string getRawTextFile(string name)
		{
			string path = Path.Combine(Application.streamingAssetsPath, name + ".json");
			return File.Exists(path) ? File.ReadAllText(path) : "";
		}
	}
}
