/*
 * Launches a native Android activity to take a photo or pick one from the gallery, and passes the
 * resulting file path back to an ImageImporter. init must run first, because it stores the owning
 * ImageImporter and fetches Unity's current activity. Each request saves its size, type, url and
 * token in fields, then schedules runOnUiThread on the Android UI thread. runOnUiThread packs
 * those fields into an explicit Intent and starts the activity. The result comes back later to
 * OnImageImported, which is located by this GameObject's name and that method's name, both sent in
 * the Intent.
 */
using UnityEngine;

public class AndroidImageImporter : MonoBehaviour, IPlatformImageImporter
{
	protected ImageImporter m_imageImporter;
	protected int m_requestType;
	private AndroidJavaClass m_unityPlayerClass;
	private AndroidJavaObject m_unityActivity;
	protected int m_requestWidth;
	protected int m_requestHeight;
	protected string m_callbackReceiverName;

	protected string m_url;
	protected string m_token;

	const string ClassName_Intent = "android.content.Intent";
	const string ClassName_ComponentName = "android.content.ComponentName";
	const string ClassName_ImageImporterActivity = ".ImageImportActivity";

	/// <summary>
	/// The "function" extra sent in runOnUiThread names this method, so the two must stay
	/// identical. A null or empty path is reported as a failure, and any other path as a success.
	/// </summary>
	void OnImageImported(string imagePath)
	{
		if(m_imageImporter)
		{
			m_imageImporter.nofityImageImportedResult(! string.IsNullOrEmpty(imagePath), imagePath);
		}
	}

	public void init(ImageImporter imageImporter)
	{
		m_imageImporter = imageImporter;

		m_unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		m_unityActivity = m_unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		// This GameObject name travels in the Intent as the callback receiver, so the object must
		// keep the name it has when init runs.
		m_callbackReceiverName = name;
	}

	public void requestPickImage(int requestWidth, int requestHeight, string url, string token)
	{
		m_requestWidth = requestWidth;
		m_requestHeight = requestHeight;
		m_requestType = 1;//0: start camera, 1: start gallery

		m_url = url;
		m_token = token;
		
		m_unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(runOnUiThread));
	}
	
	public void requestCaptureImage(int requestWidth, int requestHeight, string url, string token)
	{
		m_requestWidth = requestWidth;
		m_requestHeight = requestHeight;
		m_requestType = 0;//0: start camera, 1: start gallery
		
		m_url = url;
		m_token = token;

		m_unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(runOnUiThread));
	}

	protected void runOnUiThread()
	{
		AndroidJavaObject intent = new AndroidJavaObject(ClassName_Intent);   
		
		string unityPkgName = m_unityActivity.Call<string>("getPackageName");
		
		string classFullName = string.Empty;
		
		classFullName = SettingReader.Instance.GetBundleID() + ClassName_ImageImporterActivity;
		
		AndroidJavaObject classObj = new AndroidJavaObject(ClassName_ComponentName, unityPkgName, classFullName);
		
		// setComponent and putExtra both return the Intent, so each returned wrapper is disposed
		// right away, while intent itself is disposed only after startActivity.
		intent.Call<AndroidJavaObject>("setComponent", classObj).Dispose();
		
		intent.Call<AndroidJavaObject>("putExtra", "type", m_requestType).Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "width", m_requestWidth).Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "height", m_requestHeight).Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "gameobject", m_callbackReceiverName).Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "function", "OnImageImported").Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "url", m_url).Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "token", m_token).Dispose();

		intent.Call<AndroidJavaObject>("putExtra", "language_permission_desc", I2.Loc.ScriptLocalization.Get("player_profile_avatar_camera_permission_description")).Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "language_permission_failed", I2.Loc.ScriptLocalization.Get("toast_player_profile_avatar_camera_reenable")).Dispose();
		intent.Call<AndroidJavaObject>("putExtra", "language_confirm", I2.Loc.ScriptLocalization.Get("exit_game_confirm_button")).Dispose();

		m_unityActivity.Call("startActivity", intent);
		classObj.Dispose();
		intent.Dispose();
	}

}
