// Stand-in for the NGUI toolkit's widgets: UIRect, UIWidget, UILabel, UIBasicSprite, UISprite.
// Widgets keep their state; nothing is drawn. A widget's rectangle is centred on its position.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One side's anchor: the side sits at share relative of the target's extent on that axis
	/// (0 its bottom or left side, 1 its top or right side) plus absolute pixels.
	/// </summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	[SerializeField] protected float mAlpha = 1f;

	public virtual float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth;

	public virtual int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>The widget's size in its own space.</summary>
	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	/// <summary>
	/// Puts the anchored sides where their anchors say, in the parent's space: a pair of anchored
	/// sides on an axis sets the widget's size and centre on it. A target's extent is its widget's
	/// rectangle, or its position when it has no widget.
	/// </summary>
	public void UpdateAnchors()
	{
		Transform parent = transform.parent;
		Vector3 pos = transform.localPosition;
		if (leftAnchor.target != null && rightAnchor.target != null)
		{
			float left = AnchorSide(leftAnchor, parent, true);
			float right = AnchorSide(rightAnchor, parent, true);
			mWidth = Mathf.RoundToInt(right - left);
			pos.x = (left + right) * 0.5f;
		}
		if (bottomAnchor.target != null && topAnchor.target != null)
		{
			float bottom = AnchorSide(bottomAnchor, parent, false);
			float top = AnchorSide(topAnchor, parent, false);
			mHeight = Mathf.RoundToInt(top - bottom);
			pos.y = (bottom + top) * 0.5f;
		}
		transform.localPosition = pos;
	}

	static float AnchorSide(AnchorPoint anchor, Transform parent, bool horizontal)
	{
		Transform t = anchor.target;
		UIWidget w = t.GetComponent<UIWidget>();
		float half = w == null ? 0f : (horizontal ? w.width : w.height) * 0.5f;
		Vector3 low = horizontal ? new Vector3(-half, 0f, 0f) : new Vector3(0f, -half, 0f);
		Vector3 high = -low;
		if (parent != null)
		{
			low = parent.InverseTransformPoint(t.TransformPoint(low));
			high = parent.InverseTransformPoint(t.TransformPoint(high));
		}
		else
		{
			low = t.TransformPoint(low);
			high = t.TransformPoint(high);
		}
		float from = horizontal ? low.x : low.y;
		float to = horizontal ? high.x : high.y;
		return from + (to - from) * anchor.relative + anchor.absolute;
	}

	/// <summary>Fits the object's box collider to the widget's size.</summary>
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
			box.size = new Vector3(mWidth, mHeight, box.size.z);
	}

	/// <summary>Rounds the position to whole pixels and takes the scale back to one.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}
}

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8
	}

	[SerializeField] string mText = "";
	[SerializeField] Effect mEffectStyle = Effect.None;

	/// <summary>Whether [color] and other codes in the text are read as markup.</summary>
	public bool supportEncoding = true;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	/// <summary>
	/// The size of the printed text. Nothing lays glyphs out here: text fills the widget (as in
	/// GetUrlAtPosition), no text takes no room.
	/// </summary>
	public Vector2 printedSize
	{
		get { return mText.Length == 0 ? Vector2.zero : new Vector2(mWidth, mHeight); }
	}

	/// <summary>
	/// The target of the [url=...] link at the world position, or null. Nothing lays glyphs out
	/// here: the text runs on one line across the widget's width, each character taking an equal
	/// share.
	/// </summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		return GetUrlAtCharacterIndex(GetCharacterIndexAtPosition(worldPos));
	}

	int GetCharacterIndexAtPosition(Vector3 worldPos)
	{
		Vector3 local = transform.InverseTransformPoint(worldPos);
		if (mText.Length == 0 || Mathf.Abs(local.x) > mWidth * 0.5f || Mathf.Abs(local.y) > mHeight * 0.5f)
			return -1;
		int index = Mathf.FloorToInt((local.x + mWidth * 0.5f) / mWidth * mText.Length);
		return Mathf.Min(index, mText.Length - 1);
	}

	string GetUrlAtCharacterIndex(int characterIndex)
	{
		if (characterIndex == -1 || characterIndex >= mText.Length - 6)
			return null;
		int linkStart = string.CompareOrdinal(mText, characterIndex, "[url=", 0, 5) == 0
			? characterIndex
			: mText.LastIndexOf("[url=", characterIndex, System.StringComparison.Ordinal);
		if (linkStart == -1)
			return null;
		linkStart += 5;
		int linkEnd = mText.IndexOf("]", linkStart, System.StringComparison.Ordinal);
		if (linkEnd == -1)
			return null;
		int urlEnd = mText.IndexOf("[/url]", linkEnd, System.StringComparison.Ordinal);
		if (urlEnd == -1 || characterIndex <= urlEnd)
			return mText.Substring(linkStart, linkEnd - linkStart);
		return null;
	}
}

public abstract class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UIAtlas : MonoBehaviour
{
}
