// Stand-in for the NGUI toolkit's widgets: UIRect, UIWidget, UILabel, UIBasicSprite, UISprite.
// Widgets keep their state; nothing is drawn.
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
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	/// <summary>Whether [color] and other codes in the text are read as markup.</summary>
	public bool supportEncoding = true;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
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
