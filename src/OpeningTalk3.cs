/*
 * On click, plays the attack sound, starts board action 2 and removes this talk.
 */
using UnityEngine;

public class OpeningTalk3 : MonoBehaviour {
	public void OnClickHandle ()
	{
		AudioManager.Instance.PlaySound("sfx_intro_attack", false);
        OpeningCinematicManager.Instance.board.PlayAction(2);
		Destroy(gameObject);
	}
}
