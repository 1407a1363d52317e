/*
 * Loads the second opening talk prefab asynchronously and copies it under the UI 2D camera. Then
 * it unloads the asset and destroys this talk, all inside the load callback, so this talk stays
 * visible until the load finishes.
 */
using UnityEngine;

public class OpeningTalk1 : MonoBehaviour {
	const string talk2path = "Prefab/OpeningCinematic/OpeningTalk2";
	public void OnClickHandle ()
	{
		AssetManager.Instance.LoadAsync (talk2path, (obj,ret)=>
		                                 			{

														Utils.DuplicateGOB ((obj as GameObject), UI.UIManager.inst.ui2DCamera.transform);
		                                                AssetManager.Instance.UnLoadAsset (talk2path);
		                                                Destroy(gameObject);
		                                 			});
	}
}
