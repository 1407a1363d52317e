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

	/// <summary>The bounds, in relativeTo's space, of every active widget under it.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
	{
		return CalculateRelativeWidgetBounds(relativeTo, relativeTo, false);
	}

	/// <summary>The bounds, in trans's space, of the widgets under it; inactive ones too when considerInactive.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
	}

	/// <summary>
	/// The bounds, in relativeTo's space, of the widgets under content. Each widget's rectangle is
	/// centred on its position. With no widget the bounds are empty, at the origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
		bool found = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && !w.enabled)
				continue;
			float hw = w.width * 0.5f, hh = w.height * 0.5f;
			Transform wt = w.transform;
			Vector3[] corners =
			{
				new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f),
				new Vector3(hw, hh, 0f), new Vector3(hw, -hh, 0f)
			};
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(c));
				if (!found)
				{
					b = new Bounds(p, Vector3.zero);
					found = true;
				}
				else
				{
					b.Encapsulate(p);
				}
			}
		}
		return b;
	}

	/// <summary>Where the pivot sits in a widget, from (0, 0) at the bottom left to (1, 1) at the top right.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
			v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
			v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
			v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
			v.y = 1f;
		return v;
	}
}
