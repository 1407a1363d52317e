using UnityEngine;

namespace UI
{
	/// <summary>
	/// Base of the widgets that sit on the HUD (banners, tickers); each shows and hides its own
	/// game object.
	/// </summary>
	public class Hud : MonoBehaviour {
	}
}
