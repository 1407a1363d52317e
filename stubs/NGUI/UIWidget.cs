// Stand-in for the NGUI toolkit's widgets: UIRect, UIWidget, UILabel, UIBasicSprite, UISprite.
// Widgets keep their state; nothing is drawn. A widget's rectangle is centred on its position.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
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
