using System.Globalization;
using UnityEngine;

/// <summary>
/// What the app knows about its own build and the device it runs on.
/// </summary>
public class NativeManager
{
	private static NativeManager _inst;

	public static NativeManager inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = new NativeManager();
			}
			return _inst;
		}
	}

	/// <summary>The text of StreamingAssets/version.json.</summary>
	public string VersionContent { get; set; }
	public string BuildNumber { get; set; }
	public string AppMajorVersion { get; set; }
	public string AppMinorVersion { get; set; }

	public string DeviceId
	{
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	/// <summary>The device's language as language_REGION, e.g. "en_US".</summary>
	public string SysLanguage
	{
		get { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }
	}

	public string GetOS()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
	}
}
