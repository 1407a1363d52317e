/*
 * Caps the shorter screen side at 1080 pixels in full-screen mode when Android starts, and scales
 * the other side so the aspect ratio is kept.
 */
using UnityEngine;

public class AndroidAdaptor : DefaultAdaptor
{
	public override void OnApplicationStart ()
	{
		base.OnApplicationStart ();

		if (Screen.width >= Screen.height) {
			if (Screen.height > 1080 && Screen.height != 0) {
				float ratio = 1080f / Screen.height;
				Screen.SetResolution ((int)(Screen.width * ratio), 1080, true);
			}
		} else {
			if (Screen.width > 1080 && Screen.width != 0) {
				// Example: a 1440x2560 portrait screen gives a ratio of 0.75, so the resolution
				// becomes 1080x1920.
				float ratio = 1080f / Screen.width;
				Screen.SetResolution (1080, (int)(Screen.height * ratio), true);
			}
		}
	}
}
