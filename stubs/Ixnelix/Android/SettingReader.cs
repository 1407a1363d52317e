// Stand-in for the publisher SDK's Android settings reader (a Java class, reached through the
// engine's AndroidJavaObject bridge): it reads the app's packaged settings files, here
// StreamingAssets/<name>.json. The game's settings (game_settings) come from the file that the
// environment variable GAME_SETTINGS names instead, when it is set, as another build's package would
// hold them (e.g. another store channel).
using System;
using System.IO;
using UnityEngine;

namespace com.ixnelix.game.settings
{
	public class SettingReader
	{
		public string getRawTextFile(string name)
		{
			string path = Path.Combine(Application.streamingAssetsPath, name + ".json");
			string other = Environment.GetEnvironmentVariable("GAME_SETTINGS");
			if (name == "game_settings" && !string.IsNullOrEmpty(other))
				path = other;
			return File.Exists(path) ? File.ReadAllText(path) : "";
		}
	}
}
