// Stand-in for the NGUI toolkit's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Activates or deactivates the object and its children, as NGUI does.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}
}
