/*
 * Shows one portrait choice: Init loads the texture for its index, Normal covers it with zBlock at
 * normal size, and HighLight uncovers it and enlarges it by 10%.
 */
using UnityEngine;

public class PlayerProfilePortaitRender : MonoBehaviour {
	const string PATH_PRE = "Texture/Hero/player_portrait_";

	public int index;
	public GameObject zBlock;
	public UITexture texture;

	public void Init () {
		Utils.SetPortrait (texture, PATH_PRE + index);
	}

	public void Normal(){
		zBlock.SetActive (true);
		transform.localScale = Vector3.one;
	}
	
	public void HighLight(){
		zBlock.SetActive(false);
		transform.localScale = Vector3.one * 1.1f;
	}
}
