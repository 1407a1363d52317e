// Stand-in for the NGUI toolkit's NGUIMath helpers.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Puts trans over target on screen. NGUI goes through the two layers' cameras; the stand-in's
	/// cameras do not project, so screen and world positions are the same and trans takes the
	/// target's world position.
	/// </summary>
	public static void OverlayPosition(this Transform trans, Transform target)
	{
		trans.position = target.position;
	}
}
