/*
 * Loads the third talk like the first talk does, but destroys itself at once, before the load
 * callback runs.
 */
using UnityEngine;

public class OpeningTalk2 : MonoBehaviour {
	const string rallypath = "Prefab/OpeningCinematic/OpeningTalk3";
	public void OnClickHandle ()
	{
		AssetManager.Instance.LoadAsync (rallypath, (obj,ret)=>
		{
			Utils.DuplicateGOB ((obj as GameObject), UI.UIManager.inst.ui2DCamera.transform);
			AssetManager.Instance.UnLoadAsset (rallypath);
		});
		Destroy (gameObject);
	}
}
