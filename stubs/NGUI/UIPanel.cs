// Stand-in for the NGUI toolkit's UIPanel: keeps the depth that orders panels and the clip region
// that a scroll view moves (baseClipRegion: centre x, y and size z, w in the panel's space, offset by
// clipOffset). Nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	/// <summary>Called whenever the clip offset changes (a scroll view moving its content).</summary>
	public OnClippingMoved onClipMove;

	[SerializeField] int mDepth;
	[SerializeField] int mSortingOrder;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	/// <summary>A panel that clips nothing covers the screen.</summary>
	public Vector4 baseClipRegion = new Vector4(0f, 0f, Screen.width, Screen.height);

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value)
				return;
			mClipOffset = value;
			if (onClipMove != null)
				onClipMove(this);
		}
	}

	public Vector4 finalClipRegion
	{
		get
		{
			return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y,
				baseClipRegion.z, baseClipRegion.w);
		}
	}

	public float width
	{
		get { return baseClipRegion.z; }
	}

	public float height
	{
		get { return baseClipRegion.w; }
	}

	/// <summary>The clip region's corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z, y1 = y0 + cr.w;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f))
			};
		}
	}

	/// <summary>
	/// How far content spanning min to max (in the panel's space) must move to lie inside the clip
	/// region; content larger than the region only has to cover it.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		Vector2 minArea = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
		Vector2 maxArea = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
		float contentX = max.x - min.x, contentY = max.y - min.y;
		if (contentX > cr.z)
		{
			float diff = contentX - cr.z;
			minArea.x -= diff;
			maxArea.x += diff;
		}
		if (contentY > cr.w)
		{
			float diff = contentY - cr.w;
			minArea.y -= diff;
			maxArea.y += diff;
		}
		Vector2 offset = Vector2.zero;
		if (min.x < minArea.x) offset.x += minArea.x - min.x;
		if (max.x > maxArea.x) offset.x -= max.x - maxArea.x;
		if (min.y < minArea.y) offset.y += minArea.y - min.y;
		if (max.y > maxArea.y) offset.y -= max.y - maxArea.y;
		return new Vector3(offset.x, offset.y, 0f);
	}

	/// <summary>
	/// Moves target so that its widgets lie inside the clip region: at once when immediate, else
	/// with a SpringPosition. True when it had to move.
	/// </summary>
	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target, false);
		Vector3 offset = CalculateConstrainOffset(b.min, b.max);
		if (offset.sqrMagnitude <= 0f)
			return false;
		if (immediate)
		{
			target.localPosition += offset;
			SpringPosition sp = target.GetComponent<SpringPosition>();
			if (sp != null)
				sp.enabled = false;
		}
		else
		{
			SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
		}
		return true;
	}
}
