using UnityEngine;

/// <summary>
/// Shows web pages for the game. There is no embedded webview in this client, so a page opens in
/// the system browser.
/// </summary>
public class WebviewSystem
{
	private static WebviewSystem _instance;

	public static WebviewSystem Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WebviewSystem();
			}
			return _instance;
		}
	}

	public void Start(string url)
	{
		Application.OpenURL(url);
	}
}
