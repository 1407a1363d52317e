/*
 * Holds UI atlas references assigned in the inspector and exposes the most recently awakened
 * instance through a static accessor.
 */
using UnityEngine;

public class AtlasManager : MonoBehaviour
{
	public UIAtlas atlasCommon;

	public UIAtlas atlasBasicGui;

	public UIAtlas atlasGemIcons;

	public UIAtlas atlasPVETiles;

	public UIAtlas atlasGUI_2;

	public UIAtlas atlasScene_UI;

	public UIAtlas atlasLordTitle_UI;

	private static AtlasManager _inst;

	public static AtlasManager inst
	{
		get
		{
			return AtlasManager._inst;
		}
	}

	private void Awake()
	{
		// A later Awake replaces the instance, and nothing clears it on destroy.
		AtlasManager._inst = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
