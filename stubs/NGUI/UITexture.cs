// Stand-in for the NGUI toolkit's texture widgets: UITexture shows a texture and UI2DSprite a sprite.
// They keep their state; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UI2DSprite : UIBasicSprite
{
}
