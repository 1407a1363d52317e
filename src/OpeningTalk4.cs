/*
 * On click, tells the cinematic board to retreat and removes this talk.
 */
using UnityEngine;

public class OpeningTalk4 : MonoBehaviour {
    public void OnClickHandle()
    {
        OpeningCinematicManager.Instance.board.Retreat();
        Destroy(gameObject);
    }
}
