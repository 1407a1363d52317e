/*
 * Keeps the 3D march view debug switch in PlayerPrefs as 1 or 0. An unset key reads as enabled,
 * because the default is 1.
 */
using UnityEngine;

public class DebugOptionControler
{
	public struct Params
	{
		public const string DEBUG_OPTION_3D_MARCH_VIEW = "march_view_3d";
	}

	private const int MarchView3D_Enable_DFV = 1;
	public static bool MarchView3D_Enable
	{
		get { return PlayerPrefs.GetInt(Params.DEBUG_OPTION_3D_MARCH_VIEW, MarchView3D_Enable_DFV) == 1; }
		set { PlayerPrefs.SetInt(Params.DEBUG_OPTION_3D_MARCH_VIEW, value? 1: 0); }
	}
}
