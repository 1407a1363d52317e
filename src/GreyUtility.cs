using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Greys out every widget under an object (each keeps its brightness as a grey of the same
/// alpha) and gives them their own colours back on Normal.
/// </summary>
public static class GreyUtility
{
	static readonly Dictionary<UIWidget, Color> originalColors = new Dictionary<UIWidget, Color>();

	public static void Grey(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			if (originalColors.ContainsKey(w))
				continue;
			Color c = w.color;
			originalColors.Add(w, c);
			float grey = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
			w.color = new Color(grey, grey, grey, c.a);
		}
	}

	public static void Normal(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			Color c;
			if (originalColors.TryGetValue(w, out c))
			{
				w.color = c;
				originalColors.Remove(w);
			}
		}
	}
}
