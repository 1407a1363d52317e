// Stand-in for the NGUI toolkit's UIPanel: keeps the depth that orders panels. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] int mDepth;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}
}
